/*
 * Controls a Spine-animated character and the FairyGUI bubbles attached to it. Init binds the
 * transform, finds the skeleton and sets its draw order, and the Play methods switch animations on
 * track 0. Each frame Update keeps the talk and surprise bubbles over the character's hp child.
 * Dispose removes the bubbles and the game object, either at once or after a delay through
 * StartDispose.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;

public class GuidePlayer : MonoBehaviour
{
    public int Type;
    /// <summary>
    /// Hides the inherited Component.transform. Update and Init read this field, and action is set
    /// only in Init, so Init must run before Update or any Play call.
    /// </summary>
    public Transform transform;
    public int posindex = 0;

    public GComponent talkCom;
    public GComponent SurpriseCom;
    private GObject SurpriseObj;
    private SkeletonAnimation action;
    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (talkCom != null && talkCom.displayObject.gameObject)
        {
            // Both bubbles follow the hp child, with the surprise bubble 0.2 world units higher;
            // testing gameObject as a bool skips bubbles whose object has been destroyed.
            talkCom.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(transform.Find("hp").position);
        }

        if (SurpriseCom != null && SurpriseCom.displayObject.gameObject)
        {
            SurpriseCom.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(transform.Find("hp").position + new Vector3(0, 0.2f, 0));
        }
    }

    public void Init(Transform t, int _type, int sortingOrder = 0)
    {
        transform = t;
        Type = _type;
        action = transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        if (sortingOrder > 0)
        {
            action.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
        }
        else
        {
            // Without an explicit order, the sorting order grows with distance from y = 3.2, about
            // 1 for each 0.1 units, so characters further from that line draw on top.
            action.GetComponent<MeshRenderer>().sortingOrder = (int)(Mathf.Abs(transform.position.y - 3.2f) * 10);
        }
    }

    public void Surprise(float time)
    {
        GObject obj = UIPackage.CreateObject("Lib", "surprise");
        GRoot.inst.AddChild(obj);
        obj.displayObject.gameObject.AddComponent<WaitDispose>().StartDispose(obj, time);
        SurpriseCom = obj.asCom;
    }

    public void DisposeSurprise()
    {
        // The game object test skips a bubble whose object has already been destroyed.
        if (SurpriseCom != null && SurpriseCom.displayObject.gameObject)
        {
            SurpriseCom.Dispose();
            SurpriseCom = null;
        }
    }

    public void Talk(string str)
    {
        talkCom = BattleManager.GetInstance().InitTalk01(str);
    }

    //面朝左
    public void TurnLeft()
    {
        transform.localRotation = new Quaternion(0, -180, 0, 0);
    }
    //面朝右
    public void TurnRight()
    {
        transform.localRotation = new Quaternion(0, 0, 0, 0);
    }

    public void PlayAttack1()
    {
        action.state.SetAnimation(0, "attack1", false);
    }

    public void PlayAttack2()
    {
        action.state.SetAnimation(0, "attack2", false);
    }

    public void PlayWalk()
    {
        action.state.SetAnimation(0, "walk", true);
    }

    public void PlayIdle()
    {
        action.state.SetAnimation(0, "idle", true);
    }

    public void PlayRun()
    {
        action.state.SetAnimation(0, "run", true);
    }

    public void Play(string name)
    {
        action.state.SetAnimation(0, name, true);
    }

    public void SetSkin(string name)
    {
        action.initialSkinName = name;
        // Reset rebuilds the skeleton so that the new initial skin takes effect.
        action.Reset();
    }

    public void Dispose()
    {
        DisposeSurprise();
        // Destroy is deferred to the end of the frame, so the talk bubble is still disposed within
        // this call.
        GameObject.Destroy(gameObject);
        if (talkCom != null)
        {
            talkCom.Dispose();
        }
    }


    public void StartDispose(float t)
    {
        // The coroutine runs on this component, so it stops if the object is destroyed or disabled
        // before the delay ends.
        StartCoroutine(waitDispose(t));
    }

    IEnumerator waitDispose(float time)
    {
        yield return new WaitForSeconds(time);
        Dispose();
    }
}
