/*
 * Shows the map-selection screen. Each entry of MapList becomes a page bound to map scene data i +
 * 1 and its save, and arrow buttons and TV-style key control move between pages. Show builds the
 * UI lazily and plays an opening transition after five frames; hiding plays a closing transition,
 * then disposes everything and removes the package. pagIndex is the one-based current page shared
 * by every method and stays 0 until choosePage first runs. RefreshWithLevelID finds the map and
 * chapter that hold a level and opens that page, and key input is switched off while transitions
 * play and back on when they end.
 */
using DG.Tweening;
using FairyGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChooseLevelPanel : GPanelBase
{
    /// <summary>
    /// The panel is created with new, so its coroutines are started through this component added to
    /// its GameObject.
    /// </summary>
    public MonoComponent mono;

    private GList mapGList;
    public List<ChooseLevelPage> mapPageList = new List<ChooseLevelPage>();
    /// <summary>
    /// One-based index of the shown page in mapPageList; 0 means no page has been chosen yet, which
    /// refrehChoosePage checks for.
    /// </summary>
    int pagIndex = 0;

    private GObject UpArrow;
    private GObject DownArrow;

    private static ChooseLevelPanel _instance;
    /// <summary>
    /// Lazily created shared instance; Show rebuilds its UI whenever gcom or transform is missing.
    /// </summary>
    public static ChooseLevelPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChooseLevelPanel();
        }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        this.mono = transform.gameObject.AddComponent<MonoComponent>();
        ControlUITVG concontrol = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject btn = c.GetChild("CloseBtn");
        btn.onClick.Add(Close);
        concontrol.backBtn = UIManager.GetInstance().AddTvBtnG(btn);

        mapGList = gcom.GetChild("MapList").asList;
        mapPageList.Clear();
        for (int i = 0; i < mapGList.numItems; i++)
        {
            GObject item = mapGList.GetChildAt(i);
            // Each list item gets its own scene picture by setting the scence controller to its
            // zero-based position.
            item.asCom.GetChild("scaler").asCom.GetController("scence").selectedIndex = i;
            ChooseLevelPage page = new ChooseLevelPage();
            page.Init(item.asCom);
            page.transform.gameObject.name += i;
            // Map ids are one-based, so item 0 shows map 1, and its save is looked up by that map
            // id.
            MapSceneInfo info = GameManager.GetInstance().localdata.GetMapSceneInfo(i + 1);
            MapSceneSave savemap = GameManager.GetInstance().savedata.GetMapSceneSave(info.id);
            page.SetData(info, savemap);

            ControlUITVG control = page.transform.GetComponent<ControlUITVG>();
            // Up, down and back keys on a page move between pages or close the panel, the same as
            // the arrow buttons.
            control.upAction = this.ToUpArrow;
            control.downAction = this.ToDownArrow;
            control.backAction = this.Close;
            mapPageList.Add(page);
            //control 返回时 
            control.onPanelBack = delegate () {
                gcom.visible = true;
                gcom.GetChild("MapList").scale = Vector2.one;
                gcom.GetChild("mask").scale = Vector2.one*12;
                
            };
        }

        UpArrow = gcom.GetChild("UpArrow");
        UpArrow.onClick.Add(ToUpArrow);
        DownArrow = gcom.GetChild("DownArrow");
        DownArrow.onClick.Add(ToDownArrow);

        // The scene2 prefab is instantiated and shown as the panel background through a GoWrapper
        // with stencil support enabled.
        GameObject ob = GameObject.Instantiate(Resources.Load("hylm/scene/scene2")) as GameObject;
        GoWrapper w = new GoWrapper(ob);
        w.supportStencil = true;
        gcom.GetChild("back").asGraph.SetNativeObject(w);
        concontrol.onPanelBack = delegate () {
            gcom.visible = true;
        };
    }

    void ToUpArrow()
    {
        // Page 1 is the first page, so going up from page 1, or with no page chosen, only plays a
        // refusal sound.
        if (pagIndex-1 < 1)
        {
            AudioManager.GetInstance().PlaySound("cant");
            return;
        }
        choosePage(pagIndex-1, true);
        // choosePage has already lowered pagIndex, so this zero-based index is the page being
        // left; going from page 3 to 2 closes mapPageList[2].
        this.mapPageList[pagIndex].gcom.GetTransition("close").Play();
        AudioManager.GetInstance().PlaySound("intro_paper");
    }
    void ToDownArrow()
    { 
        // mapPageList[pagIndex] is the next page in zero-based terms, and moving is refused past
        // the last page or when that map's id is above NewMapSceneID. Example: on page 2 with
        // NewMapSceneID 2, a next map id of 3 blocks the move.
        if ( pagIndex >= mapPageList.Count || (pagIndex < mapPageList.Count && mapPageList[pagIndex].mapsceneinfo.id > GameManager.GetInstance().savedata.NewMapSceneID))
        {
            AudioManager.GetInstance().PlaySound("cant");
            return;
        }

        choosePage(pagIndex +1, true);
        // pagIndex is now one higher, so pagIndex - 2 is the zero-based slot of the page being
        // left; going from page 2 to 3 closes mapPageList[1].
        this.mapPageList[pagIndex - 2].gcom.GetTransition("close").Play();
        AudioManager.GetInstance().PlaySound("intro_paper");
    }

    public void refrehChoosePage()
    {
        // Refreshes only when a valid page is chosen, then recomputes which arrows show.
        if (pagIndex > 0 && pagIndex <= mapPageList.Count)
        {
            mapPageList[pagIndex-1].Refresh();
        }

        this.refreshArrowStat();
    }
    public void refreshArrowStat()
    {
        // Only hides arrows, since choosePage makes both visible first. Up hides on page 1; down
        // hides on the last page (checked only when pagIndex is above 1) or when the next map's id
        // is above NewMapSceneID.
        if (pagIndex <= 1){
            UpArrow.visible = false;
        }else if(pagIndex >= mapPageList.Count){
            DownArrow.visible = false;
        }
        if (pagIndex < mapPageList.Count && mapPageList[pagIndex].mapsceneinfo.id > GameManager.GetInstance().savedata.NewMapSceneID)
        {
            DownArrow.visible = false;
        }
    }

    public void choosePage(int _index , bool control = false)
    { 
        // Out-of-range indices, including 0, are ignored and leave pagIndex unchanged.
        if (_index < 1 || _index > mapPageList.Count)
        {
            return;
        }
        // A page is refreshed here only while hasinitfrist is false, that is, the first time it is
        // chosen.
        if (!mapPageList[_index - 1].hasinitfrist)
        {
            this.mapPageList[_index - 1].Refresh();
        }
        if (control)
        {
            // With control true, key input stays off until the page's open transition completes
            // and UnLock turns it back on.
            UIControlG.CanResponseKeyControlUITV = false;
            mapPageList[_index - 1].gcom.GetTransition("open").Play(UnLock);
        }
        pagIndex = _index;

        UpArrow.visible = true;
        DownArrow.visible = true;
        this.refreshArrowStat();
      
        // Controller c1 takes the zero-based page, and key focus moves to the chosen page.
        SetControllerState("c1", pagIndex - 1);
        UIControlG.GetInstance().changeTopUI(mapPageList[pagIndex - 1].transform.gameObject);
    }

    void UnLock()
    {
        UIControlG.CanResponseKeyControlUITV = true;
    }

    public override void Close()
    {
        // Unused assets are unloaded and garbage is collected unless skiploading is set, all
        // before the base close.
        Resources.UnloadUnusedAssets();
        if (!GameManager.GetInstance().skiploading)
        {
            GC.Collect();
        }
        base.Close();
    }

    public void RefreshWithLevelID(int levelid,bool openChapter = false)
    {
        // Show builds the UI if needed, so mapPageList is filled before the search below.
        Show(true);
        int mapid = 0;
        int chapterid = 0;

        // Searches every map, chapter and level for levelid. break leaves only the level loop, so
        // the search goes on and a repeated id resolves to its last match; a miss leaves mapid and
        // chapterid at 0.
        for (int i = 0; i < GameManager.GetInstance().localdata.mapscenes.Count; i++)
        {
            for (int j = 0; j < GameManager.GetInstance().localdata.mapscenes[i].ChapterList.Count; j++)
            {
                for (int k = 0; k < GameManager.GetInstance().localdata.mapscenes[i].ChapterList[j].LevelList.Count; k++)
                {
                    if (GameManager.GetInstance().localdata.mapscenes[i].ChapterList[j].LevelList[k].id == levelid)
                    {
                        mapid = GameManager.GetInstance().localdata.mapscenes[i].id;
                        chapterid = GameManager.GetInstance().localdata.mapscenes[i].ChapterList[j].id;
                        break;
                    }
                }
            }
        }
        Debug.Log("RefreshWithLevelID ~~" + mapid +" "+chapterid + " "+ levelid);
        // A match on a map that has a page scrolls to it without animation and selects it.
        // openChapter then opens the chapter at the level, otherwise the chapter is only chosen;
        // with no match, page 1 is chosen.
        if (mapid > 0 && mapid <= mapPageList.Count && chapterid > 0 )
        {
            mapGList.ScrollToView(mapid - 1, false, true); 
            choosePage(mapid,false);
            if (openChapter)
            { 
                mapPageList[pagIndex - 1].openChapterID(chapterid, levelid);
            }
            else
            {
                mapPageList[pagIndex - 1].chooseChapterID(chapterid);
            }
        }
        else
        {
            this.choosePage(1,false);
        }
        // Controller c2 switches to state 1 once the newest unlocked map id reaches 2.
        if (GameManager.GetInstance().savedata.NewMapSceneID >= 2)
        {
            SetControllerState("c2", 1);
        }
         
        // Every page except the chosen page is hidden; in the fallback case that is page 1.
        for (int i = 0; i < mapPageList.Count; i++)
        {
            if (i != pagIndex -1)
            {
                mapPageList[i].gcom.visible = false;
            }
        }
    }

    void CheckGuide()
    {
        // Runs when openAct finishes: key input comes back on and unfinished guides 02 and 03
        // continue.
        UIControlG.CanResponseKeyControlUITV = true;
        if (!Guide02.GetInstance().guideOver)
        {
            Guide02.GetInstance().GoOnGuide();
        }
        if (!Guide03.GetInstance().guideOver)
        {
            Guide03.GetInstance().GoOnGuide();
        }
    }

    IEnumerator OpenAnimation()
    {

        // Waits for five end-of-frame points before playing openAct, and CheckGuide runs when it
        // ends.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        gcom.GetTransition("openAct").Play(CheckGuide); 
    }

    public override void Show(bool b)
    {
        // The UI is created from its package whenever gcom or transform is missing, such as after
        // DisposeAct has disposed the panel.
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/chooselevel");
            GComponent gcom1 = UIPackage.CreateObject("chooselevel", "ChooseLevelPanel").asCom;
            GRoot.inst.AddChild(gcom1);
            Init(gcom1);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        if (b)
        {
            base.Show(b);
            MainMenu.GetInstance().gcom.visible = false;
            // Key input is blocked while the opening animation runs; CheckGuide re-enables it.
            UIControlG.CanResponseKeyControlUITV = false;
            UIControlG.GetInstance().addUI(transform.gameObject);
            AudioManager.GetInstance().ChangeBGM("04_worldmap_bgm_loop"); 

            mono.StartCoroutine(OpenAnimation());

        }
        else
        {
            // Hiding is deferred: WaitClose plays closeAct and DisposeAct tears the panel down
            // after it, and key input stays off until then.
            mono.StartCoroutine(WaitClose());
             
            UIControlG.CanResponseKeyControlUITV = false;
        }
    }
    public void CloseImmediately()
    {
        // Skips the closing animation and tears the panel down at once.
        DisposeAct();
    }

    IEnumerator WaitClose()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        gcom.GetTransition("closeAct").Play(DisposeAct); 
    }

    /// <summary>
    /// Hides the panel, restores key input and the pub music, closes the current page's UI, removes
    /// the package and disposes. mapPageList[pagIndex - 1] requires that a page has been chosen.
    /// </summary>
    private void DisposeAct()
    {
        base.Show(false);
        UIControlG.CanResponseKeyControlUITV = true;
        AudioManager.GetInstance().ChangeBGM("08_pub_bgm_loop");

        UIControlG.GetInstance().closeUI(mapPageList[pagIndex - 1].transform.gameObject);
        UIPackage.RemovePackage("ui/chooselevel");
        Dispose();
    }
      
    public bool RefreshRedPoint()
    {
        
        // Resets the battle button's red point, then checks the first NewChapterID chapter saves
        // and sets it and returns true at the first one with a box reward.
        MainMenu.GetInstance().battlebtn.asCom.GetController("redpoint").selectedIndex = 0;
        for (int i = 0; i < GameManager.GetInstance().savedata.NewChapterID; i++)
        {
            int chapterid = GameManager.GetInstance().savedata.chaptersaves[i].id;
            if (GameManager.GetInstance().savedata.HaveChapterBoxReward(chapterid))
            {
                MainMenu.GetInstance().battlebtn.asCom.GetController("redpoint").selectedIndex = 1;
                return true;
            }
        }

        return false;

    }
}
