/*
 * Full-screen loading overlay, kept as a lazily created singleton, that covers scene changes.
 * LoadScene unloads the previously tracked additive scene (or frees unused assets when there is
 * none), then runs AsyncLoading on the MonoComponent that Init adds. LoadingFake and UnloadScene
 * run the timed Loading coroutine instead. Both coroutines call the optional action and then hide
 * the panel. Show builds the FairyGUI component on first use and, when showing, fills in a hero
 * animation, description and tip through Refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;
using FairyGUI;
using UnityEngine.EventSystems;

public class LoadingPanel : GPanelBase
{
    MonoComponent mono;

    private static LoadingPanel _instance;

    float loadingSpeed = 2;

    /// <summary>
    /// Name of the additively loaded scene; empty means none is loaded, and LoadScene and
    /// UnloadScene check this before unloading.
    /// </summary>
    public string loadname = string.Empty;

    public List<int> loadingTipIndex = new List<int>();
    public List<int> loadingHeroIndex = new List<int>();

    public static LoadingPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LoadingPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);

        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        ControlUITVG control=c.displayObject.gameObject.AddComponent<ControlUITVG>();

        loadname = string.Empty;
    }

    public void LoadScene(string sn, UnityAction action = null)
    {
        Show(true);

        // Only one additive scene is tracked, so loading a new one first unloads the previous one.
        if (loadname != string.Empty)
        {
            SceneManager.UnloadScene(loadname);
            loadname = string.Empty;
        }
        else
        {
            Resources.UnloadUnusedAssets();
            if (!GameManager.GetInstance().skiploading)
            {
                System.GC.Collect();
            }
        }

        loadname = sn;
        mono.StartCoroutine(AsyncLoading(action));
    }

    /// <summary>
    /// 假装loading
    /// </summary>
    /// <param name="action">Action.</param>
    public void LoadingFake(UnityAction action = null)
    {
        Show(true);
        mono.StartCoroutine(Loading(action));
    }

    public void UnloadScene(UnityAction action = null)
    {
        if (loadname != string.Empty)
        {
            Show(true);
            SceneManager.UnloadScene(loadname);
            loadname = string.Empty;

            Resources.UnloadUnusedAssets();
            if (!GameManager.GetInstance().skiploading)
            {
                System.GC.Collect();
            }
            mono.StartCoroutine(Loading(action));
        }
    }

    IEnumerator Loading(UnityAction action = null)
    {
        // With skiploading set there is no wait; otherwise a fixed 5-second delay runs whatever
        // the work.
        if (GameManager.GetInstance().skiploading)
        {

        }
        else
        {
            yield return new WaitForSeconds (5);
        }

        if (action != null)
        {
            action();
        }

        Show(false);
    }

    IEnumerator AsyncLoading(UnityAction action = null)
    {
        if (GameManager.GetInstance().skiploading)
        {
            SceneManager.LoadScene(loadname, LoadSceneMode.Additive);
        }
        else
        {

            AsyncOperation operation = SceneManager.LoadSceneAsync(loadname, LoadSceneMode.Additive);
            // Activation is held back. Unity's progress stops at 0.9 until allowSceneActivation is
            // true, which is why 90 is treated as done.
            operation.allowSceneActivation = false;
            // A fixed 4.5 s wait plus the 0.5 s after the loop means a normal load shows the panel
            // for at least 5 s.
            yield return new WaitForSeconds(4.5f);
            while (true)
            {
    
                float targetvalue = operation.progress * 100;
                if (targetvalue >= 90)
                {
                    targetvalue = 100;
                }
    
                if (targetvalue != 100)
                {
                    // Polls once per fixed update until the progress reaches the 90 mark.
                    yield return new WaitForFixedUpdate ();
                }
                else
                {
                    operation.allowSceneActivation = true;
    
                    break;
                }
            }
        }
        yield return new WaitForSeconds (0.5f);
        if (action != null)
        {
            action();
        }

        Show(false);
    }

    private void Refresh()
    {
        // The hero pool refills from herolist once it holds 4 or fewer ids.
        if (loadingHeroIndex.Count <= 4)
        {
            loadingHeroIndex.Clear();
            foreach (HeroInfo hero in GameManager.GetInstance().localdata.herolist)
            {
                loadingHeroIndex.Add(hero.id);
            }
        }

        // The int overload of Random.Range excludes the upper bound, so this picks a position from
        // 4 up to Count − 1.
        int ran = UnityEngine.Random.Range(4, loadingHeroIndex.Count);
        int i = loadingHeroIndex[ran];

        loadingHeroIndex.Remove(ran);

        int loadcount = 0;
        JsonData json = JsonMapper.ToObject(GameManager.GetInstance().savedata.account.action);
        if (json.Keys.Contains("Load"))
        {
            loadcount = int.Parse(json["Load"].ToString());
        }
        // The first four loads override the random pick with heroes 1 to 4 in order, using the
        // "Load" counter; a count of 2 shows hero03.
        if (loadcount < 4)
        {
            i = loadcount + 1;
        }

        GameManager.GetInstance().savedata.AddLoadCount(1);

        // The prefab path is built from i, and the text lines below read herolist[i − 1], so hero
        // i is expected at position i − 1.
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load("hylm/hero0"+i)) as GameObject;
        SkeletonAnimation skeleton=go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        skeleton.transform.localScale = new Vector3(100f,100f,100f);
        skeleton.state.SetAnimation(0, "run",true);

        GoWrapper wrapper = new GoWrapper(skeleton.gameObject);
        gcom.GetChild("hero").asGraph.SetNativeObject(wrapper);
        UnityEngine.Object.Destroy(go);
        gcom.GetChild("heroDes").asTextField.text = GameManager.GetInstance().localdata.herolist[i - 1].note;
        gcom.GetChild("heroName").asTextField.text = GameManager.GetInstance().localdata.herolist[i - 1].name;

        gcom.GetChild("tips").asTextField.text = "[color=#F0E0B6,#F0B63A]Tip: "+GameManager.GetInstance().localdata.GetTips()+"[/color]";

    }

    public override void Show(bool b)
    {
        // Builds and Inits the component on first Show, so callers do not need a separate Init.
        if (gcom == null || transform == null)
        {
            GComponent c = UIPackage.CreateObject("Lib", "LoadingPanel").asCom;

            GRoot.inst.AddChild(c);
            //调整层级
            c.sortingOrder = 501;

            Init(c);

            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        if (b)
        {
            //更改UI控制状态
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);

            AudioManager.GetInstance().PauseBGM();

            Refresh();

        }

        base.Show(b);
    }
}
