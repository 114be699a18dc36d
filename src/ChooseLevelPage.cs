/*
 * Shows one map scene's chapters on five fixed chapter buttons and passes the chosen chapter to
 * the level detail panel. ChooseLevelPage.Init wraps each button in a ChapterItem and registers
 * its TV button with a ControlUITVG for key navigation. SetData or Refresh(info, save) supplies
 * the scene data, and Refresh lays the chapters onto the slots. Each ChapterItem draws its
 * chapter's name, star progress, lock state, reward red point and a Spine monster preview. When
 * clicked, it fills LevelDetailPanel with its chapter and save.
 */
using FairyGUI;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 使用娘下面 章节列表的Panel
/// </summary>
public class ChooseLevelPage : GPanelBase
{
    List<GObject> ItemObjs = new List<GObject>();
    public List<ChapterItem> chapteritemlist = new List<ChapterItem>();

    public MapSceneInfo mapsceneinfo;
    public MapSceneSave mapscenesave;
    public ControlUITVG control;
    public bool hasinitfrist = false;//首次初始化时 并没有给上章节信息

    public ChooseLevelPage()
    { }

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        //控制器以及浏览节点
        List<TVBtnG> tvbtnGList = new List<TVBtnG>(); 

        chapteritemlist.Clear();
        // Exactly five slots, chapterBtn1 to chapterBtn5, are looked up under the scaler child.
        // Refresh relies on this count when it hides the fourth slot and gives the last slot the
        // boss look.
        for (int i = 0; i < 5; i++)
        {
			//获取节点
            GObject itemobj = gcom.GetChild("scaler").asCom.GetChild("chapterBtn" + (i + 1));
			//生成item 并添加到内部数组以及chapteritemlist
            ChapterItem chapteritem = new ChapterItem();
            //初始化这个item
            chapteritem.Init(itemobj.asCom);
			//放入两个数组
            ItemObjs.Add(itemobj);
            chapteritemlist.Add(chapteritem);

            tvbtnGList.Add(chapteritemlist[i].tvbtnG);
        }

        control.refreshButtonsTable(tvbtnGList, tvbtnGList.Count, tvbtnGList.Count);
    }

    public void chooseChapterID(int chapterid)
    {
        //寻找那个ID的chapter 然后跳转过去
        for (int i = 0; i < chapteritemlist.Count; i++)
        {
            if(chapteritemlist[i].chapterinfo != null && chapteritemlist[i].chapterinfo.id == chapterid)
            {
                control.ChangeChooseBtn(chapteritemlist[i].tvbtnG);
                break;
            }
        }
    }

    /// <summary>
    /// Focuses the matching chapter, then fills the detail panel through OnClick(false) so it does
    /// not jump to the newest unlocked level, and finally selects levelid there. If the chapter is
    /// locked, OnClick only shows a notice, but chooseLevelID still runs on whatever the detail
    /// panel holds.
    /// </summary>
    public void openChapterID(int chapterid, int levelid)
    {
        //寻找那个ID的chapter 然后跳转过去
        for (int i = 0; i < chapteritemlist.Count; i++)
        {
            if (chapteritemlist[i].chapterinfo != null && chapteritemlist[i].chapterinfo.id == chapterid)
            {
                control.ChangeChooseBtn(chapteritemlist[i].tvbtnG);
                chapteritemlist[i].OnClick(false);

                LevelDetailPanel.GetInstance().chooseLevelID(levelid);
                break;
            }
        }
    }

    /// <summary>
    /// 刷新所属世界
    /// </summary>
    public void SetData(MapSceneInfo _mapsceneinfo, MapSceneSave _mapscenesave)
    {
        mapsceneinfo = _mapsceneinfo;
        mapscenesave = _mapscenesave;
        hasinitfrist = false;
    }

    public void Refresh(MapSceneInfo _mapsceneinfo, MapSceneSave _mapscenesave)
    {
        mapsceneinfo = _mapsceneinfo;
        mapscenesave = _mapscenesave;
        Refresh();
    }

    public void Refresh()
    {
        if (mapsceneinfo == null || mapscenesave == null) return;

        hasinitfrist = true;

        Debug.Log("Refresh~~~~~~~~~~~~~~name :" + mapsceneinfo.name+"  "+ mapsceneinfo.id);
        //刷新介绍
        gcom.GetChild("scaler").text = mapsceneinfo.name;
        //刷新itemlist

        int chapterCount = 0;
        // Chapters fill the slots in order through chapterCount, which only advances on a filled
        // slot. With fewer than five chapters the fourth slot is always hidden. So with 4
        // chapters, slots 1, 2, 3 and 5 show chapters 1 to 4 and slot 5 becomes the boss; with 3
        // chapters, slots 4 and 5 both end hidden.
        for (int i = 0; i < chapteritemlist.Count; i++)
        {
            if (mapsceneinfo.ChapterList.Count<5 && i == 3)
            {
                chapteritemlist[i].Show(false);
                continue;
            }

            if (mapsceneinfo.ChapterList.Count > chapterCount)
            {
                chapteritemlist[i].Show(true);

                // Save entries are read by the same index as ChapterList, so chaptersavelist must
                // hold at least as many entries as the scene has chapters.
                ChapterSave chaptersave = mapscenesave.chaptersavelist[chapterCount];
                chapteritemlist[i].Refresh(mapsceneinfo.ChapterList[chapterCount], chaptersave);
                chapterCount++;
                if (i == chapteritemlist.Count-1)
                {
                    chapteritemlist[i].setBoss();
                }
            }
            else
            {
                chapteritemlist[i].Show(false);
            }
        }
    }
}

/// <summary>
/// 章节
/// </summary>
public class ChapterItem : GPanelBase
{
    public ChapterInfo chapterinfo;
    public ChapterSave chaptersave;
    public TVBtnG tvbtnG;
    public GObject starText;
    /// <summary>
    /// Set once by initMonster, so the preview shows the head of the chapter from the first Refresh
    /// and is not rebuilt when a later Refresh passes a different chapter.
    /// </summary>
    bool hasInttMonster;
    SkeletonAnimation monsterAnimation;
    MaterialPropertyBlock mpb;
    public int monsterId;

    public ChapterItem()
    { }

    public override void Init(GComponent c)
    {
        base.Init(c);
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);
        gcom.onClick.Add(onclick);
        starText = gcom.GetChild("starText");
        hasInttMonster = false;
    }

    /// <summary>
    /// Loads the prefab named hylm/monster0 plus the id, so id 3 gives monster03 and id 12 gives
    /// monster012. It moves the prefab's hp child under the skeleton, gives the skeleton a copied
    /// material on the Spine/SkeletonGhostG shader, and shows it through a GoWrapper in the icon
    /// graph. The prefab root is destroyed after the skeleton has been handed to the wrapper.
    /// </summary>
    void initMonster(int id)
    {
        monsterId = id;
        hasInttMonster = true;
        SetControllerState("isboss", 0);
        GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load("hylm/monster0" + id)) as GameObject;
        monsterAnimation = prefab.transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        prefab.transform.Find("hp").parent = monsterAnimation.transform;
        monsterAnimation.transform.localScale = new Vector3(65, 65, 65);
        monsterAnimation.transform.localRotation = new Quaternion(0, -180, 0, 0);

        //怪物动画
        monsterAnimation.state.SetAnimation(0, "idle", true);
        Material mat = new Material(monsterAnimation.meshRenderer.material);
        mat.shader = Shader.Find("Spine/SkeletonGhostG");
        monsterAnimation.customMat = mat;

        GoWrapper monsterWrapper = new GoWrapper(monsterAnimation.gameObject);
        monsterWrapper.supportStencil = true;
        gcom.GetChild("icon").asGraph.SetNativeObject(monsterWrapper);
        // The property block is only created here, and Refresh writes its tint through it, so
        // Refresh must call initMonster before it reaches the lock branch.
        mpb = new MaterialPropertyBlock();

        UnityEngine.Object.Destroy(prefab);
    }

    /// <summary>
    /// Has no effect before the monster preview exists, so it must follow Refresh; ChooseLevelPage
    /// calls it right after Refresh for the last slot.
    /// </summary>
    public void setBoss()
    {
        if (monsterAnimation != null)
        {
            monsterAnimation.transform.localScale = new Vector3(50, 50, 50);
            SetControllerState("isboss", 1);
        }
    }

    /// <summary>
    /// 刷新章节
    /// </summary>
    /// <param name="_chapterinfo"></param>
    /// <param name="_chaptersave"></param>
    public void Refresh(ChapterInfo _chapterinfo, ChapterSave _chaptersave)
    {
        chapterinfo = _chapterinfo;
        chaptersave = _chaptersave;
        Refresh();
    }

    public void Refresh()
    {
        if (chapterinfo == null || chaptersave == null) return;
        if (!hasInttMonster) initMonster(chapterinfo.head);
        //刷新名称
        gcom.text = chapterinfo.name; ;
        //刷新得到的星标
        int AllStarCount = chapterinfo.LevelList.Count * 3;
        int getStarCount = 0;

        for (int i = 0; i < chaptersave.levelsavelist.Count; ++i)
        {
            getStarCount += chaptersave.levelsavelist[i].star;
        }
        // Each level can give three stars, so a 4-level chapter has 12. Saved stars 3, 2, 1, 0
        // show as 6/12, and only the full count switches to the collected text.
        if (getStarCount != AllStarCount)
            starText.text = getStarCount + "/" + AllStarCount;
        else
            starText.text = "已集齐";

        // A chapter is locked when its id is above the save's NewChapterID. A locked chapter
        // cannot take focus, is greyed, shows ??? instead of its name, and tints the monster dark
        // through the property block. An unlocked chapter resets the tint to white.
        if (chapterinfo.id > GameManager.GetInstance().savedata.NewChapterID)
        {
            tvbtnG.canchoose = false;
            gcom.grayed = true;
            SetControllerState("lock", 1);
            gcom.text = "???";
            //怪物不可见状态
            mpb.SetColor("_Color", new Color(0.2f, 0.2f, 0.2f));
            monsterAnimation.GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
        }
        else
        {
            tvbtnG.canchoose = true;
            gcom.grayed = false;
            SetControllerState("lock", 0);
            mpb.SetColor("_Color", Color.white);
            monsterAnimation.GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
        }

        if (GameManager.GetInstance().savedata.HaveChapterBoxReward(chapterinfo.id))
        {
            SetControllerState("redpoint", 1);
        }
        else
        {
            SetControllerState("redpoint", 0);
        }
    }

    void onclick()
    {
        OnClick();
    }

    /// <summary>
    /// Uses the same lock test as Refresh. choosenew decides whether the detail panel then jumps to
    /// the highest unlocked level; openChapterID passes false so it can pick a specific level
    /// instead.
    /// </summary>
    public void OnClick(bool choosenew=true)
    {
        if (chapterinfo.id > GameManager.GetInstance().savedata.NewChapterID)
        {
            NoticePanel.GetInstance().Refresh(chapterinfo.name + "未解锁");
            return;
        }

        Debug.Log("OnClick ~" + gcom.text);
        LevelDetailPanel.GetInstance().Refresh(chapterinfo, chaptersave);
		if(choosenew)
        	LevelDetailPanel.GetInstance().chooseNewLevel();
    }

}
