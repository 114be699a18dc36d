/*
 * Shows the victory screen as a lazily created singleton built from the ui/battlewin package.
 * Refresh opens it, scores one to three stars against the level's mission counts, saves the result
 * and keeps the rewards. openAct, set when the UI is built, starts StarAnimation, which hands off
 * to ShowButton once the last earned star has played. Key input stays off from Show(true) until
 * ShowButton turns it back on. Both the next and back paths hide the panel, end the battle and
 * reopen the main menu after the scene unloads.
 */
using FairyGUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BattleWinPanel : GPanelBase
{
    private List<GTextField> textlist = new List<GTextField>();
    private static BattleWinPanel _instance;
    private List<RewardProcess> reward;
    private List<Reward> rewardlist;
    private int starcount;
    private MonoComponent mono;
    private GObject nextbtn;
    private ControlUITVG control;
    private List<TVBtnG> btns;

    public static BattleWinPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleWinPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        textlist.Clear();
        for (int i = 0; i < 3; i++)
        {
            textlist.Add(c.GetChild("note" + (i + 1)).asTextField);
        }
        mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        nextbtn = c.GetChild("NextBtn");
        nextbtn.onClick.Add(NextBtn);
        btns = new List<TVBtnG>();
        btns.Add(UIManager.GetInstance().AddTvBtnG(nextbtn));
        control.isGetOldBut = false;
    }

    public void BackBtn()
    {
        Show(false);
        BattleManager.GetInstance().EndBattle();
        LoadingPanel.GetInstance().UnloadScene(() =>
        {
            MainMenu.GetInstance().Show(true);
        });
    }

    private void NextBtn()
    {
        // When the current level equals savedata.NewLevelID, this just runs BackBtn. Otherwise
        // currentlevel is moved to the level GetNextLevel returns, if that id differs, before the
        // same exit sequence runs.
        if (GameManager.GetInstance().savedata.NewLevelID == BattleManager.GetInstance().currentlevel.id)
        {
            BackBtn();
            return;
        }
        int[] nextlevel = GameManager.GetInstance().localdata.GetNextLevel(BattleManager.GetInstance().currentlevel.id);
        if (nextlevel[0] !=BattleManager.GetInstance().currentlevel.id)
        {
            BattleManager.GetInstance().currentlevel=GameManager.GetInstance().localdata.GetLevelInfo(nextlevel[0]);
        }
        Show(false);
        BattleManager.GetInstance().EndBattle();
        LoadingPanel.GetInstance().UnloadScene(() =>
        {
            MainMenu.GetInstance().Show(true);
        });
    }

    public void Refresh(int smallround, int deadcount, List<RewardProcess> prolist, List<Reward> rewardlist)
    {
        // Show(true) runs first because building the UI in Init is what fills textlist.
        Show(true);
        // The win gives one star, plus one per met goal. For example, with mission counts 10 and
        // 0, 8 rounds and 1 death give 2 stars, c2 state 0 and c3 state 1.
        starcount = 1;
        LevelInfo level = BattleManager.GetInstance().currentlevel;
        textlist[1].text = level.missioncountlist[0] + "回合内解决战斗";
        if (level.missioncountlist[1] == 0)
        {
            textlist[2].text = "没有战娘阵亡";
        }
        else
        {
            textlist[2].text = "战娘阵亡人数≤" + level.missioncountlist[1];
        }
        if (smallround <= level.missioncountlist[0])
        {
            starcount++;
            this.SetControllerState("c2", 0);
        }
        else
        {
            this.SetControllerState("c2", 1);
        }
        if (deadcount <= level.missioncountlist[1])
        {
            starcount++;
            this.SetControllerState("c3", 0);
        }
        else
        {
            this.SetControllerState("c3", 1);
        }
        GameManager.GetInstance().savedata.UpdateLevelSave(level.id, starcount);
        reward = prolist;
        this.rewardlist = rewardlist;
    }

    private void Over()
    {

    }

    IEnumerator StarAnimation()
    {
        // Stars play at 0, 0.5 and 1 second, and only the last transition for starcount carries
        // the AnimationOver callback, so ShowButton starts once. With 2 stars, twoStar gets the
        // callback and threeStar is skipped.
        if (starcount == 1)
        {
            gcom.GetTransition("oneStar").Play(()=>AnimationOver());
        }
        else
        {
            gcom.GetTransition("oneStar").Play();
        }
        yield return new WaitForSeconds(0.5f);
        if (starcount > 1)
        {
            if (starcount == 2)
            {
                gcom.GetTransition("twoStar").Play(() => AnimationOver());
            }
            else
            {
                gcom.GetTransition("twoStar").Play();
            }
        }
        yield return new WaitForSeconds(0.5f);
        if (starcount > 2)
        {
            gcom.GetTransition("threeStar").Play(() => AnimationOver());
        }
    }

    private void AnimationOver()
    {
        mono.StartCoroutine(ShowButton());
    }

    IEnumerator ShowButton()
    {
        gcom.GetChild("downImage").visible = true;
        yield return new WaitForSeconds(0.3f);
        // The reward box opens only when Refresh was given rewards. The next button and its
        // navigation table appear a second after key control is re-enabled.
        if (reward.Count > 0)
        {
            BattleBoxPanel.GetInstance().Refresh(reward, rewardlist);
        }

        UIControlG.CanResponseKeyControlUITV = true;
        yield return new WaitForSeconds(1);
        control.refreshButtonsTable( btns, btns.Count, btns.Count, 1, 0, 0);
        nextbtn.visible =  true;
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/battlewin");
            GComponent ui = UIPackage.CreateObject("battlewin", "BattleWinPanel").asCom;
            GRoot.inst.AddChild(ui);

            Init(ui);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            openAct = () =>
            {
                mono.StartCoroutine(StarAnimation());
            };
        }
        base.Show(b);
        if (b)
        {
            if (Guide02.GetInstance().transform != null && !Guide02.GetInstance().guideOver)
            {
                Guide02.GetInstance().GuideIndexOver();
            }
            // Key control stays off until ShowButton re-enables it. timeScale is reset because
            // WaitForSeconds in the coroutines uses scaled time.
            UIControlG.CanResponseKeyControlUITV = false;
            UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
            Time.timeScale = 1;
        }
        else
        {
            UIPackage.RemovePackage("ui/battlewin");
            Dispose();
        }
    }
}
