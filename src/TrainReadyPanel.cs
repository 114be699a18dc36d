/*
 * Runs a slot-machine style pick of one training monster. Refresh gathers distinct non-boss
 * monster ids from the rounds of the first saved levels (at least eight), draws up to four at
 * random, and fills a four-slot horizontal list with animated Spine previews. One second later
 * waitClose sets beginrun, and Update slides every list child left through speed stages until the
 * distance way is covered, calling DoSpecialEffect each frame to enlarge the slot nearest the
 * centre, recycle slots leaving the left edge and record selectindex. When motion stops, the
 * coroutine grays the other slots, plays the winner's attack, closes the panel and passes the
 * matching MonsterInfo to the callback given to Refresh.
 */
using DG.Tweening;
using FairyGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton panel: GetInstance creates it on first call and Show builds its UI on first use.
/// </summary>
public class TrainReadyPanel : GPanelBase
{
    MonoComponent mono;
    ControlUITVG control;
    GList itemlistObj;
    /// <summary>
    /// Set by Refresh; waitClose invokes it at most once with the chosen monster and then clears
    /// it.
    /// </summary>
    Action<MonsterInfo> callbackaction;

    List<GObject> items = new List<GObject>();
    /// <summary>
    /// The up to four monsters drawn by Refresh; slot i shows monsterList[i % Count], and waitClose
    /// searches it by id to find the winner.
    /// </summary>
    List<MonsterInfo> monsterList = new List<MonsterInfo>();
    static TrainReadyPanel _instance;
    public static TrainReadyPanel GetInstance()
    {
        if (_instance == null) { _instance = new TrainReadyPanel(); }
        return _instance;
    }
    public override void Init(GComponent c)
    {
        base.Init(c);
        // The MonoComponent is added only when missing, while ControlUITVG below is added on every
        // Init.
        if (mono == null)
        {
            mono = transform.gameObject.AddComponent<MonoComponent>();
            // Update runs through the MonoComponent's OnUpdate hook rather than as a MonoBehaviour
            // method of this class.
            mono.OnUpdate = Update;
        }
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        itemlistObj = c.GetChild("scaler").asCom.GetChild("itemList").asCom.GetChild("itemList").asList;
        items.Clear();

        // Scroll events reapply the scaling, but the list is made untouchable so the player cannot
        // drag it; motion comes only from Update moving children directly, which is why Update
        // also calls DoSpecialEffect itself.
        itemlistObj.scrollPane.onScroll.Add(DoSpecialEffect);
        itemlistObj.touchable = false;
    }
    void DoSpecialEffect()
    {
        // Centre of the visible area in list content coordinates: scroll offset plus half the view
        // width.
        float midX = itemlistObj.scrollPane.posX + itemlistObj.viewWidth / 2;
        int cnt = itemlistObj.numChildren;
        GObject first = null;
        GObject last = null;
        for (int i = 0; i < cnt; i++)
        {
            GObject obj = itemlistObj.GetChildAt(i);
            // Horizontal distance between the view centre and this item's centre.
            float dist = Mathf.Abs(midX - obj.x - obj.width / 2);
            // An item whose right edge lies left of the scroll offset is fully off-screen; the
            // highest-index such child is kept.
            if (obj.x + obj.width < itemlistObj.scrollPane.posX) { first = obj; }

            // Tracks the rightmost child so an off-screen item can be appended after it.
            if (last == null || obj.x > last.x) { last = obj; }

            if (dist > obj.width) //no intersection
                obj.SetScale(1, 1);
            else
            {
                // Scale grows linearly as an item nears the centre: dist 0 gives 1.08, half a
                // width gives 1.04, a full width gives 1.0.
                float ss = 1 + (1 - dist / obj.width) * 0.08f;
                obj.SetScale(ss, ss);
            }
        }
        // Moves one off-screen item to just after the rightmost one with a 10-unit gap, matching
        // the +10 in itemWidth, so the four slots cycle endlessly while drifting left.
        if (last != null && first != null) { first.x = last.x + last.width + 10; }
        // The most enlarged slot, the one closest to the centre, becomes selectindex as an item
        // index; if no slot is above scale 1, selectindex keeps its previous value.
        float maxScale = 0;
        for (int i = 0; i < cnt; i++)
        {
            GObject obj = itemlistObj.GetChildAt(i);
            if (obj.scale.x > 1)
            {
                if (obj.scale.x > maxScale) { maxScale = obj.scale.x; selectindex = itemlistObj.ChildIndexToItemIndex(i); }
            }
        }
    }
    public void Refresh(System.Action<MonsterInfo> act)
    {
        // Show(true) comes first so the list exists on first use before it is filled.
        Show(true);
        callbackaction = act;
        // Resets the run state so a previous spin does not carry over.
        way = 0;
        addway = 0;
        beginrun = false;
        List<LevelSave> savelevels = GameManager.GetInstance().savedata.levelsaves;
        List<int> monsterCountList = new List<int>();
        int nowlevel = GameManager.GetInstance().savedata.NewLevelID;
        // At least the first eight saved levels are always scanned, so savelevels must hold at
        // least nowlevel entries.
        if (nowlevel < 8) { nowlevel = 8; }
        for (int i = 0; i < nowlevel; i++)
        {
            LevelInfo levelinfo = savelevels[i].GetInfo();
            for (int j = 0; j < levelinfo.roundlist.Count; j++)
            {
                // Round entries and monster ids of zero or less are skipped; IndexOf keeps each id
                // once, in first-seen order.
                if (levelinfo.roundlist[j] > 0)
                {
                    MonsterTeamInfo teaminfo = GameManager.GetInstance().localdata.GetMonsterTeam(levelinfo.roundlist[j]);
                    for (int m = 0; m < teaminfo.monsterIdLvList.Count; m++)
                    {
                        if (teaminfo.monsterIdLvList[m].id > 0)
                        {
                            if (monsterCountList.IndexOf(teaminfo.monsterIdLvList[m].id) < 0)
                            {
                                monsterCountList.Add(teaminfo.monsterIdLvList[m].id);
                            }
                        }
                    }
                }
            }
        }
        // Iterates backwards so RemoveAt does not shift entries not yet visited; boss monsters and
        // ids 20 and 21 are excluded.
        for (int i = monsterCountList.Count - 1; i >=0; i--)
        {
            MonsterInfo info = GameManager.GetInstance().localdata.GetMonsterInfo(monsterCountList[i]);
            if (info.boss || info.id == 20 || info.id == 21)
            {
                monsterCountList.RemoveAt(i);
            }
        }


        monsterList.Clear();
        // With more than four candidates, four distinct ones are drawn: Range(0, Count) excludes
        // Count, and each pick is removed so it cannot repeat. Otherwise all are taken in
        // collected order.
        if (monsterCountList.Count > 4)
        {
            for (int i = 0; i < 4; i++)
            {
                int m = UnityEngine.Random.Range(0, monsterCountList.Count);
                MonsterInfo info = GameManager.GetInstance().localdata.GetMonsterInfo(monsterCountList[m]);
                monsterList.Add(info);
                monsterCountList.RemoveAt(m);
            }
        }
        else
        {
            for (int i = 0; i < monsterCountList.Count; i++)
            {
                MonsterInfo info = GameManager.GetInstance().localdata.GetMonsterInfo(monsterCountList[i]);
                monsterList.Add(info);
            }
        }

        // All four slots are filled; with fewer than four monsters collected, they repeat in
        // order.
        itemlistObj.numItems = 4;
        for (int i = 0; i < itemlistObj.numItems; i++)
        {
            MonsterInfo info = monsterList[i % monsterList.Count];
            GObject obj = itemlistObj.GetChildAt(i);
            // itemWidth is measured once, from the first slot plus a 10-unit gap, and is the
            // per-slot step for every distance below.
            if (itemWidth == 0) { itemWidth = obj.actualWidth + 10; }
            GGraph gw = obj.asCom.GetChild("Icon").asGraph;
            obj.asCom.GetChild("title").text = info.name;
            obj.asCom.GetChild("id").text = "" + info.id;
            // The prefab path is built from the monster id; the Monster behaviour is removed from
            // the copy so only its visuals remain.
            GameObject monsterImage = GameObject.Instantiate(Resources.Load("hylm/monster0" + info.id)) as GameObject;
            GameObject.Destroy(monsterImage.GetComponent<Monster>());
            // The negative x scale mirrors the skeleton; naming it "action" is what lets waitClose
            // and RenderListItem find it again with Find("action").
            SkeletonAnimation spineAni = monsterImage.transform.Find("skeleton").GetComponent<SkeletonAnimation>(); spineAni.transform.localScale = new Vector3(-100, 100, 100); spineAni.state.SetAnimation(0, "idle", true); spineAni.gameObject.name = "action";
            // Specific monster ids get an extra rightward offset inside their slot.
            if (info.id == 30 || info.id == 9 || info.id == 10)
            {
                spineAni.transform.localPosition += new Vector3(20, 0, 0);
            }else if(info.id == 27)
            {
                spineAni.transform.localPosition += new Vector3(35, 0, 0);
            }
            // Works on a copy of the renderer material with the SkeletonGhostG shader, assigned
            // through customMat.
            Material showmat = new Material(spineAni.meshRenderer.material);
            showmat.shader = Shader.Find("Spine/SkeletonGhostG");
            spineAni.customMat = showmat;
            // The skeleton is hosted inside the Icon graph through a GoWrapper with stencil
            // support enabled.
            GoWrapper w = new GoWrapper(spineAni.gameObject);
            w.supportStencil = true;
            gw.SetNativeObject(w);

            GameObject.Destroy(monsterImage);
        }

        // runcount is 1 to 4 because the upper bound is exclusive. rclist sums to 22, so way =
        // itemWidth * (runcount + 22); with itemWidth 210 and runcount 3 that is 210 * 25 = 5250.
        runcount = UnityEngine.Random.Range(1, 5);
        way = itemWidth * runcount;
        for (int i = 0; i < rclist.Count; i++)
        {
            way += itemWidth * rclist[i];
        }
        // The spin coroutine starts only when at least one monster was drawn.
        if (monsterList.Count > 0)
        {
            mono.StartCoroutine(waitClose());
        }
    }
    float itemWidth = 0;
    int selectindex = 0;
    int runcount = 10;
    /// <summary>
    /// Movement speed in units per second for each stage, paired by index with rclist.
    /// </summary>
    List<float> speedlist = new List<float>()
    {
        2000,2000,1500,1000,500,300
    };
    /// <summary>
    /// Slot counts per stage; entry 3 is 0 in way's sum and is replaced by runcount in Update's
    /// fourth stage, so the stage boundaries add up to exactly way.
    /// </summary>
    List<int> rclist = new List<int>() {
        8,10,2,0,1,1
    };
    float way = 0;
    float addway = 0;
    bool beginrun = false;
    // Update is called once per frame
    void Update()
    {
        // beginrun is set by waitClose after its one-second delay.
        if (!beginrun)
        {
            return;
        }
        if(way > 0 && addway < way)
        {
            float addwaydelta = 0;
            // Each branch picks the current stage by cumulative slot count, moves at that stage's
            // speed and clips the step at the stage boundary, so no frame skips a slower stage.
            // With runcount 3, stages end at 8, 18, 20, 23, 24 and 25 slots, at 2000, 2000, 1500,
            // 1000, 500 and 300 units per second.
            if (addway < itemWidth * rclist[0])
            {
                addwaydelta = Time.deltaTime * speedlist[0];
                if (addway + addwaydelta > itemWidth * rclist[0])
                {
                    addwaydelta = itemWidth * rclist[0] - addway;
                }
            }
            else if (addway < itemWidth * (rclist[0] + rclist[1]))
            {
                addwaydelta = Time.deltaTime * speedlist[1];
                if (addway + addwaydelta > itemWidth * (rclist[0] + rclist[1]))
                {
                    addwaydelta = itemWidth * (rclist[0] + rclist[1]) - addway;
                }
            }
            else if (addway < itemWidth * (rclist[0] + rclist[1] + rclist[2]))
            {
                addwaydelta = Time.deltaTime * speedlist[2];
                if (addway + addwaydelta > itemWidth * (rclist[0] + rclist[1] + rclist[2]))
                {
                    addwaydelta = itemWidth * (rclist[0] + rclist[1] + rclist[2]) - addway;
                }
            }
            else if(addway<itemWidth*(rclist[0] + rclist[1] + rclist[2] + runcount))
            {
                addwaydelta = Time.deltaTime * speedlist[3];
                if (addway + addwaydelta > itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount))
                {
                    addwaydelta = itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount) - addway;
                }
            }
            else if (addway < itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount + rclist[4]))
            {
                addwaydelta = Time.deltaTime * speedlist[4];
                if (addway + addwaydelta > itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount + rclist[4]))
                {
                    addwaydelta = itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount + rclist[4]) - addway;
                }
            }
            else if (addway < itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount + rclist[4] + rclist[5]))
            {
                addwaydelta = Time.deltaTime * speedlist[5];
                if (addway + addwaydelta > itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount + rclist[4] + rclist[5]))
                {
                    addwaydelta = itemWidth * (rclist[0] + rclist[1] + rclist[2] + runcount + rclist[4] + rclist[5]) - addway;
                }
            }

            // Final clamp so addway lands exactly on way.
            if (addway + addwaydelta > way)
            {
                addwaydelta = way - addway;
            }

            addway += addwaydelta;
            for (int i = 0; i < itemlistObj.numItems; i++)
            {
                // Every child is moved by the step directly, not through the scroll pane.
                itemlistObj.GetChildAt(i).position -= new Vector3(addwaydelta, 0, 0);
            }
            DoSpecialEffect();
            if (addway >= way)
            {
                // Clearing beginrun is the signal waitClose polls for.
                beginrun = false;
                AudioManager.GetInstance().PlaySound("ui_box_open");
            }
        }
    }

    IEnumerator waitClose()
    {
        yield return new WaitForSeconds(1);
        beginrun = true;
        // Yielding a plain value such as this bool resumes the coroutine on the next frame.
        yield return beginrun;
        // Polls every 0.1 seconds until Update stops the run.
        while (beginrun)
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.2f);
        int index = selectindex;
        // Converts the item index to a child index; the winner's id is read back from its "id"
        // text, and the callback later matches on that id.
        int showindex = itemlistObj.ItemIndexToChildIndex(selectindex);
        GObject obj = itemlistObj.GetChildAt(showindex);
        GGraph gw = obj.asCom.GetChild("Icon").asGraph;
        int mid = int.Parse(obj.asCom.GetChild("id").text);
        int cnt = itemlistObj.numChildren;
        for(int i = 0; i < cnt; i ++)
        {
            GObject objj = itemlistObj.GetChildAt(i);
            if (i != showindex)
            {
                // Every other slot is grayed, and its skeleton is tinted gray through a property
                // block on _Color without changing the material.
                objj.grayed = true;
                GGraph ggw = objj.asCom.GetChild("Icon").asGraph;
                Transform spineTransn = ggw.displayObject.gameObject.transform.Find("action");
                SkeletonAnimation SA = spineTransn.GetComponent<SkeletonAnimation>();
                MaterialPropertyBlock MPB = new MaterialPropertyBlock();
                MPB.SetColor("_Color", Color.gray);
                SA.GetComponent<MeshRenderer>().SetPropertyBlock(MPB);
            }
        }
        yield return new WaitForSeconds(0.5f);
        Transform spineTrans = gw.displayObject.gameObject.transform.Find("action");
        SkeletonAnimation spineAnim = spineTrans.GetComponent<SkeletonAnimation>();
        // attack1 plays once on the winner, followed by a two-second wait before closing.
        spineAnim.state.SetAnimation(0, "attack1", false);
        yield return new WaitForSeconds(2f);
        // Show(false) closes and disposes the panel before the callback runs.
        Show(false);
        if (callbackaction != null)
        {
            // The first monster whose id matches is passed on, and the callback is cleared so it
            // fires once.
            for (int i = 0; i < monsterList.Count; i ++)
            {
                if(monsterList[i].id == mid)
                {
                    callbackaction(monsterList[i]);
                    callbackaction = null;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Fills one list slot with the same Spine preview as Refresh when index is within monsterList.
    /// It returns early when the slot already holds an "action" skeleton with matching id text, so
    /// nothing is rebuilt; indexes past the list leave the slot unchanged.
    /// </summary>
    void RenderListItem(int index, GObject obj)
    {
        if (itemWidth == 0) { itemWidth = obj.actualWidth + 10; }
        if (index < monsterList.Count)
        {
            MonsterInfo info = monsterList[index];
            GGraph gw = obj.asCom.GetChild("Icon").asGraph;
            if(gw.displayObject.gameObject.transform.Find("action") != null)
            {
                if(obj.asCom.GetChild("id").text == info.id.ToString())
                {
                    return;
                }
            }
            obj.asCom.GetChild("title").text = info.name;
            obj.asCom.GetChild("id").text = "" + info.id;
            GameObject monsterImage = GameObject.Instantiate(Resources.Load("hylm/monster0" + info.id)) as GameObject;
            GameObject.Destroy(monsterImage.GetComponent<Monster>());
            SkeletonAnimation spineAni = monsterImage.transform.Find("skeleton").GetComponent<SkeletonAnimation>(); spineAni.transform.localScale = new Vector3(-100, 100, 100); spineAni.state.SetAnimation(0, "idle", true); spineAni.gameObject.name = "action";
            Material showmat = new Material(spineAni.meshRenderer.material);
            showmat.shader = Shader.Find("Spine/SkeletonGhostG");
            spineAni.customMat = showmat;
            GoWrapper w = new GoWrapper(spineAni.gameObject);
            w.supportStencil = true;
            gw.SetNativeObject(w);

            GameObject.Destroy(monsterImage);
        }
    }
    public override void Show(bool b)
    {
        // When gcom or transform is missing, the "train" package is loaded if absent, the view is
        // created full-screen and Init wires it.
        if (gcom == null || transform == null)
        {
            if (UIPackage.GetByName("train") == null)
            {
                UIPackage.AddPackage("train/TrainReadyPanel");
            }
            GComponent mainview = UIPackage.CreateObject("train", "TrainReadyPanel").asCom;
            GRoot.inst.AddChild(mainview);
            Init(mainview);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }
        base.Show(b);
        if (b)
        {
            // Showing registers the panel with UIControlG; hiding unregisters it and disposes the
            // panel.
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            Dispose();
        }
    }
}
