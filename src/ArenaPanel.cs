/*
 * Runs the arena lobby, showing the rank badge, stars, account info and the saved nine-slot team,
 * with buttons for rankings, team, description and battle. Init wires the buttons into an
 * irregular controller grid and puts the pvp scene behind the UI. Show(true) hides the main menu,
 * pushes the panel, calls Refresh and starts the arena guide if its flag is unset. Refresh fills
 * each team slot with a Spine preview and quality frame, then checks for a rank reward. GoFinding
 * checks the connection, hero count and team before opening enemy selection.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using FairyGUI;
using UnityEngine;

public class ArenaPanel : GPanelBase
{
    public ControlUITVG control;

    /// <summary>
    /// Six entries are passed with 3 and 2 as the table size: rank, team and description come
    /// first, then null, battle, null. The nulls are empty cells, which is why IrregularArray is
    /// set.
    /// </summary>
    List<TVBtnG> btns = new List<TVBtnG>();
    private RankUI rankUI = new RankUI();
    /// <summary>
    /// Set to true in Refresh once the save holds three or more heroes, and not reset in this
    /// class.
    /// </summary>
    private bool canBattle;
    private static ArenaPanel _instance;
    new  public static ArenaPanel GetInstance()
    {
        if (_instance == null)
            _instance = new ArenaPanel();
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject closebtn = c.GetChild("CloseBtn");
        closebtn.onClick.Add(CloseOnClick);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(closebtn);

        btns.Clear();
        btns.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("RankBtn")));
        c.GetChild("RankBtn").onClick.Add(ShowRank);
        btns.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("TeamBtn")));
        c.GetChild("TeamBtn").onClick.Add(GotoTeam);
        btns.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("DescriptionBtn")));
        c.GetChild("DescriptionBtn").onClick.Add(ShowDes);
        c.GetChild("BattleBtn").onClick.Add(GoFinding);
        btns.Add(null);
        btns.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("BattleBtn")));
        btns.Add(null);
        control.IrregularArray = true;
        control.isGetOldBut = true;
        control.refreshButtonsTable(btns,btns.Count,3,2,1,1);
        rankUI.Init(gcom.GetChild("RankImage").asCom);
        
        var go = (GameObject) GameObject.Instantiate(Resources.Load("hylm/scene/pvp"));
        GoWrapper goWrapper = new GoWrapper(go);
        gcom.GetChild("back").asGraph.SetNativeObject(goWrapper);

        // When a child panel such as the team or rank panel returns, the lobby is made visible
        // again and its data is reloaded.
        control.onPanelBack = () =>
        {
            gcom.visible = true;
            Refresh();
        };
    }

    void GotoTeam()
    {
        TeamPanel.GetInstance().Show(true);
    }

    public  void ShowDes()
    {
        RankNotePanel.GetInstance().Show(true);
    }

    void ShowRank()
    {
        TopPanel.GetInstance().Show(true);
    }

    void CloseOnClick()
    {
        Close();
    }

    public void Refresh()
    {
        if (GameManager.GetInstance().savedata.herolist.Count >= 3)
        {
            canBattle = true;
            // c1 state 1 on the battle button marks that battle is now allowed.
            gcom.GetChild("BattleBtn").asCom.GetController("c1").selectedIndex = 1;
        }

        SetControllerState("c2", GameManager.GetInstance().savedata.account.rankstar);
        rankUI.Refresh(true, 1);
        var account = new AccountUI();
        account.Init(gcom.GetChild("account").asCom);
        account.Refresh();
        var teamlist = gcom.GetChild("TeamList").asGroup;
        int num = gcom.numChildren;
        // Maps the n-th team slot, in child order, to a 1-based team index. The first slot (j = 0)
        // reads teamlist[6], the second teamlist[3], and the ninth teamlist[2].
        int[] teamposarray = new int[]
        {
            7,4,1,8,5,2,9,6,3
        };
        int j = 0;
        // Every child of the panel is scanned, and only those in the TeamList group count as
        // slots. j advances once per slot.
        for (int i = 0; i < num; i++)
        {
            var child = gcom.GetChildAt(i);
            if (child.group == teamlist)
            {
                var fxglow = child.asCom.GetChild("fx");
                int heroid = GameManager.GetInstance().savedata.account.teamlist[teamposarray[j]-1];
                // Hero id 0 marks an empty slot, which gets c1 state 3. Quality B, A and S map to
                // states 0, 1 and 2, and any other quality leaves c1 as it was.
                if (heroid != 0)
                {
                    HeroInfo heroInfo = GameManager.GetInstance().localdata.GetHeroInfo(heroid);
                    child.asCom.GetChild("heroName").text =
                        GameManager.GetInstance().savedata.GetHeroSave(heroid).GetInfo().name;
                    child.asCom.GetChild("heroImage").visible = true;
                    // Same preview approach as the victory screen: the skeleton child is wrapped
                    // into heroImage and the cloned root is destroyed.
                    var go = (GameObject) GameObject.Instantiate(Resources.Load("hylm/hero0" + heroid));
                    SkeletonAnimation atlas = go.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
                    atlas.transform.localScale = new Vector3(100,100,100);
                    atlas.state.SetAnimation(0, "idle", true);
                    GoWrapper goWrapper = new GoWrapper(atlas.gameObject);
                    child.asCom.GetChild("heroImage").asGraph.SetNativeObject(goWrapper);
                    GameObject.Destroy(go);
                    fxglow.visible = false;
                    switch (heroInfo.quality)
                    {
                        case Quality.B:
                            child.asCom.GetController("c1").selectedIndex = 0;
                            break;
                        case Quality.A:
                            child.asCom.GetController("c1").selectedIndex = 1;
                            break;
                        case Quality.S:
                            child.asCom.GetController("c1").selectedIndex = 2;
                            break;
                    }
                }
                else
                {
                    child.asCom.GetController("c1").selectedIndex = 3;
                }

                j++;
            }
        }

        CheckRankAward();
    }

    void CheckRankAward()
    {
        // A rank above the recorded highestRank opens RankBoxPanel.
        if (GameManager.GetInstance().savedata.account.rank > GameManager.GetInstance().savedata.account.highestRank)
        {
            RankBoxPanel.GetInstance().Refresh();
        }
    }
    void GoFinding()
    {
        // In internet mode a lost connection goes to NetManager.TimeOut and stops here, before any
        // battle checks.
        if(GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
            if (NetManager.IsDisconnected())
            {
                NetManager.TimeOut();
                return;
            }

        if (canBattle)
        {
            if (GameManager.GetInstance().TeamIsEmpty())
            {
                NoticePanel.GetInstance().Refresh("至少上阵1个战娘才能\n参加战斗！");
                return;
            }
            AudioManager.GetInstance().PlaySound("ui_call");
            ChooseEnemyPanel.GetInstance().Show(true);
        }
        else
        {
            // With fewer than three heroes, the closing callback of the first notice opens a
            // second one, whose callback opens PubPanel.
            NoticePanel.GetInstance().Refresh("必须拥有3名战娘才能参加战斗", false,()=>
            {
                NoticePanel.GetInstance().Refresh("是否前往召唤战娘?",true,()=>
                {
                    PubPanel.GetInstance().Show(true);
                });
            });
        }
    }

    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/arena");
            var gc = UIPackage.CreateObject("arena", "ArenaPanel").asCom;
            GRoot.inst.AddChild(gc);
            Init(gc);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);
        if (b)
        {
            MainMenu.GetInstance().gcom.visible = false;
            UIControlG.GetInstance().addUI(transform.gameObject);
            Refresh();
            // guide[1] equal to 0 means the arena guide has not run, so it starts now.
            if (GameManager.GetInstance().savedata.account.guide[1] == 0)
                GuideArena.GetInstance().Show(true);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // The arena package is removed here, and RankNotePanel also builds its view from it.
            UIPackage.RemovePackage("ui/arena");
            Dispose();
        }
    }
}
