/*
 * Drives one card in the dictionary list. Refresh looks up the hero's save to decide whether it is
 * owned; owned heroes get a frozen Spine skeleton drawn with a ghost shader. Refresh also sets the
 * name colour and the quality controller. RefreshPos shows or hides that skeleton depending on
 * where the card sits relative to the list's visible top and bottom, taking into account the
 * direction the card last moved. Clicking an owned card opens DicDetailPanel, and a locked card
 * shows a notice whose callback opens PubPanel; focusing the card with the TV controls scrolls
 * DicPanel to it by Index.
 */
using DG.Tweening;
using FairyGUI;
using Spine.Unity;
using UnityEngine;

public class DicHeroBtn : GPanelBase
{
    public int Index;
    public HeroInfo heroinfo;
    /// <summary>
    /// Null when the hero has no save, which is the locked state for display, positioning and
    /// clicks.
    /// </summary>
    private HeroSave herosave;
    public TVBtnG tvbtnG;

    /// <summary>
    /// Root y of the card at the previous RefreshPos call, used to tell an upward move from a
    /// downward one; it starts at 0.
    /// </summary>
    private float lasty;

    public override void Init(GComponent c)
    {
        base.Init(c);
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);
        gcom.onClick.Add(OnClick);
        tvbtnG.tvonchoose = OnChoose;
    }

    public void Refresh(HeroInfo _heroinfo)
    {
        heroinfo = _heroinfo;
        herosave = GameManager.GetInstance().savedata.GetHeroSave(heroinfo.id);
        if (herosave != null)
        {
            SetControllerState("c3", 0);
            var heroobj = Object.Instantiate(Resources.Load("hylm/hero0" + heroinfo.id)) as GameObject;
            var heroanimation = heroobj.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
            heroanimation.transform.localScale = new Vector3(100, 100, 100);
            heroanimation.state.SetAnimation(0, "idle", true);
            // A timeScale of 0 freezes the idle pose; the renderer's material is copied rather
            // than changed, and the copy with the ghost shader becomes the custom material.
            heroanimation.timeScale = 0;
            var heroanimMat = new Material(heroanimation.meshRenderer.material);
            heroanimMat.shader = Shader.Find("Spine/SkeletonGhostG");
            heroanimation.customMat = heroanimMat;

            var goWrapper = new GoWrapper(heroanimation.gameObject);
            goWrapper.supportStencil = true;
            gcom.GetChild("Icon").asGraph.SetNativeObject(goWrapper);
            Object.Destroy(heroobj);
        }
        else
        {
            SetControllerState("c3", 1);
        }

        switch (_heroinfo.quality)
        {
            case Quality.B:
                gcom.GetChild("Name").text = heroinfo.name;
                SetControllerState("c1", 0);
                break;
            case Quality.A:
                gcom.GetChild("Name").text = heroinfo.name;
                SetControllerState("c1", 1);
                break;
            case Quality.S:
                // Only S quality wraps the name in a colour tag; B and A show the plain name.
                gcom.GetChild("Name").text = "[color=#FFECAB,#E86300]" + heroinfo.name + "[/color]";
                SetControllerState("c1", 2);
                break;
        }
    }

    /// <summary>
    /// Only owned cards change icon visibility, but lasty is updated on every call.
    /// </summary>
    public void RefreshPos(GObject itemlist)
    {
        if (herosave != null)
        {
            var topev = itemlist.LocalToRoot(Vector2.zero, GRoot.inst).y;
            var bottomev = itemlist.LocalToRoot(new Vector2(0, itemlist.height), GRoot.inst).y;
            // A negative delta means the card moved up. It stays visible while its point one third
            // down is not above the list top and its midpoint is not below the list bottom; with a
            // height of 300, the point 100 below the card top must be at or below topev.
            if ((gcom.LocalToRoot(Vector2.zero, GRoot.inst).y - lasty) < 0)
            {
                if (gcom.LocalToRoot(new Vector2(0, gcom.height * 1 / 3f), GRoot.inst).y < topev)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else if (gcom.LocalToRoot(new Vector2(0, gcom.height * 2 / 4f), GRoot.inst).y > bottomev)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else
                {
                    gcom.GetChild("Icon").visible = true;
                }
            }
            else if ((gcom.LocalToRoot(Vector2.zero, GRoot.inst).y - lasty) > 0)
            {
                if (gcom.LocalToRoot(new Vector2(0, gcom.height * 2 / 4f), GRoot.inst).y < topev)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else if (gcom.LocalToRoot(new Vector2(0, gcom.height * 3 / 4f), GRoot.inst).y > bottomev)
                {
                    gcom.GetChild("Icon").visible = false;
                }
                else
                {
                    gcom.GetChild("Icon").visible = true;
                }
            }
        }

        lasty = gcom.LocalToRoot(Vector2.zero, GRoot.inst).y;
    }

    public void OnChoose()
    {
        // Index is 1-based, and chooseItem turns it back into a list position.
        DicPanel.GetInstance().chooseItem(Index, true);
    }

    private void OnClick()
    {
        if (herosave == null)
        {
            // The notice's callback opens PubPanel on choose button 1 for B quality and 2 for A or
            // S.
            var index = 1;
            if (heroinfo.quality == Quality.A || heroinfo.quality == Quality.S)
                index = 2;
            NoticePanel.GetInstance().Refresh("未获得此战娘", false, () =>
            {
                PubPanel.GetInstance().Show(true);
                PubPanel.GetInstance().control.ChangeChooseBtn(index);
            });
        }
        else
        {
            DicDetailPanel.GetInstance().Refresh(heroinfo);
        }
    }
}
