/*
 * Shows the hero roster: saved heroes become HeroIcon entries in a list, and choosing one fills
 * HeroPanelDetail with that hero's stats and four equipment slots. Focus moves between the list
 * and the detail panel through linked ControlUITVG controls. Clicking an icon other than the
 * chosen one chooses it, and clicking the chosen one moves focus to the detail panel. Show builds
 * the UI lazily, and hiding disposes it and removes the package. Red points on icons, slots and
 * the main menu hero button mark in-battle heroes with an empty slot for which equipment of that
 * position with host 0 exists, once the equipment guide is over.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroPanel : GPanelBase
{
    private GList itemlistObj;
    public ControlUITVG control;
    public ControlUITVG detailscontrol;
    private GObject detailsUI;
    /// <summary>
    /// Plays hero skill sounds when the chosen hero changes.
    /// </summary>
    private AudioSource source;

    private List<HeroIcon> heroiconlist = new List<HeroIcon>();

    public HeroPanelDetail heropaneldetail = new HeroPanelDetail();

    private static HeroPanel _instance;
    public static HeroPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HeroPanel();
        }
        return _instance;
    }

    public override void Init(GComponent c)
    {
        base.Init(c);
         
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject btn = c.GetChild("CloseBtn");
        btn.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(btn);

        itemlistObj = c.GetChild("itemList").asList;
        detailsUI = c.GetChild("detailsui");
        this.heropaneldetail.Init(detailsUI.asCom);
        this.detailscontrol = heropaneldetail.control;

        control.changtopuitv = true;
        detailscontrol.changtopuitv = true; 
        // Linking the two controls lets the up key go from the list to the detail panel and the
        // down key come back.
        control.upControl = detailscontrol;
        detailscontrol.downControl = control;
        // Going back from the detail panel makes the main menu visible again.
        detailscontrol.onPanelBack = delegate () {
            MainMenu.GetInstance().gcom.visible = true;
        };
        source = this.transform.gameObject.AddComponent<AudioSource>();
    }
    public override void Close()
    {
        // Back from the detail panel only returns focus to the hero list, and back from the list
        // closes the panel; with any other control in focus nothing happens.
        if (UIControlG.NowShowControlUITV != null)
        {
            if (UIControlG.NowShowControlUITV == this.heropaneldetail.control)
            {
                UIControlG.GetInstance().changeTopUI(control.gameObject);
            }
            else if (UIControlG.NowShowControlUITV == this.control)
            {
                base.Close();
            }
        }
    }
    public void open(int chooseid = 0)
    {
        // Show runs first so the list exists; a chooseid above 0 is the id of the hero to choose
        // after the rebuild.
        Show(true);
        Refresh(chooseid);
    }
    void Refresh(int chooseid = 0)
    {
        // Every rebuild disposes the old icons and then creates new ones from the current save.
        itemlistObj.RemoveChildren();
        foreach (HeroIcon item in heroiconlist)
        {
            item.Dispose();
        }
        heroiconlist.Clear();

        List<HeroSave> list = GameManager.GetInstance().savedata.herolist;
        // Sort reorders the list returned by savedata.herolist in place. Heroes whose IsOnBattle
        // value is above 0 come first, in ascending order of that value, and those with 0 follow
        // by quality, then level, then step, each descending. Example: values 2 and 1 sort as 1
        // then 2, and two heroes with 0 and qualities 3 and 2 sort as 3 then 2.
        list.Sort(delegate (HeroSave a, HeroSave b)
        {
            HeroInfo na = a.GetInfo();
            HeroInfo nb = b.GetInfo();
            int ida = GameManager.GetInstance().savedata.IsOnBattle(a.id);  
            int idb = GameManager.GetInstance().savedata.IsOnBattle(b.id); 

            if (ida == 0 && idb > 0)
            {
                return 1;
            }
            else if (ida > 0 && idb > 0)
            {
                if (ida > idb)
                {
                    return 1;
                }
                else if (ida < idb)
                {
                    return -1;
                }
                return 0;
            }
            else
            {
                if (ida == 0 && idb == 0)
                {
                    if (na.quality < nb.quality)
                    {
                        return 1;
                    }
                    else if (na.quality > nb.quality)
                    {
                        return -1;
                    }
                    if (a.lv < b.lv)
                    {
                        return 1;
                    }
                    else if (a.lv > b.lv)
                    {
                        return -1;
                    }
                    if(a.step < b.step)
                    {
                        return 1;
                    }
                    else if (a.step > b.step)
                    {
                        return -1;
                    }

                    return 0;
                }
                else
                {
                    // Reached when a has an IsOnBattle value above 0 and b has 0, so a goes first.
                    return -1;
                }
            }
        });
        List<TVBtnG> tablelist = new List<TVBtnG>();
        for (int i = 0; i < list.Count; i++)
        {
            // Icons are created from the main package's heroicon. Index is one-based, and
            // chooseItem scrolls to Index - 1.
            GObject gobj = UIPackage.CreateObject("main", "heroicon");
            GObject item = itemlistObj.AddChild(gobj);
            HeroIcon icon = new HeroIcon();
            icon.Index = i + 1;
            icon.Init(item.asCom);
            icon.Refresh(list[i]);

            // Choosing an icon with the keys shows that hero's details and removes the grey from
            // the whole list.
            icon.onchoose = delegate () {
                chooseItem(icon, true);
                HeroListGary(false);
            };
            icon.onclick = delegate () {
                // If another control has focus, a click is ignored unless that control is the
                // detail panel, in which case focus returns to the list first.
                if (UIControlG.NowShowControlUITV != null)
                {
                    if (UIControlG.NowShowControlUITV != icon.tvbtnG.myControlUITV)
                    {
                        if (UIControlG.NowShowControlUITV == this.heropaneldetail.control)
                        {
                            UIControlG.GetInstance().changeTopUI(icon.tvbtnG.myControlUITV.gameObject);
                        }
                        else
                        {
                            return;
                        }
                    }
                    
                }
                // A click on a different icon chooses it; a click on the chosen icon, or with none
                // chosen, moves focus to the detail panel.
                if (control.nowBtn != null && control.nowBtn != icon.tvbtnG)
                {
                    control.ChangeChooseBtn(icon.tvbtnG);
                }
                else
                {
                    UIControlG.GetInstance().changeTopUI(this.heropaneldetail.control.gameObject);
                }
            };
            tablelist.Add(icon.tvbtnG);
            heroiconlist.Add(icon);
        }
        control.refreshButtonsTable(tablelist, tablelist.Count, tablelist.Count, 0, 0, 0);

        // Only the first icon with the matching hero id is chosen; with no match nothing is
        // chosen.
        if (chooseid > 0)
        {
            for (int i = 0; i < heroiconlist.Count; i++)
            {
                if (heroiconlist[i].herosave.id == chooseid)
                {
                    control.ChangeChooseBtn(heroiconlist[i].tvbtnG);
                    break;
                }
            }
        }
        RefreshRedPoint();
    }
    
    public void HeroListGary(bool gary)
    {
        // With gary true, every icon except the chosen one is greyed and the arrow is flipped
        // horizontally; with false, all icons are ungreyed and the arrow is unflipped. The detail
        // panel's slots call this with true when they are chosen.
        for (int i = 0; i < heroiconlist.Count; i++)
        {
            if (gary && heroiconlist[i].tvbtnG != control.nowBtn)
            {
                heroiconlist[i].gcom.grayed = true;
            }
            else
            {
                heroiconlist[i].gcom.grayed = false;
            }
        }

        GObject arrow = gcom.GetChild("arrow");
        if (gary)
        {
            arrow.asImage.flip = FlipType.Horizontal;
        }
        else
        {
            arrow.asImage.flip = FlipType.None;
        }

    }

    public void chooseItem(HeroIcon icon, bool anim)
    {
        // The skill sound plays only when the chosen hero differs from the one shown and its
        // skillsound is not "0".
        if (heropaneldetail.herosave != icon.herosave)
        {
            HeroInfo info = GameManager.GetInstance().localdata.GetHeroInfo(icon.herosave.id);
            if (info.skillsound != "0")
            {
                source.clip = AudioManager.GetInstance().GetSound("hero/" + info.skillsound);
                source.Play();
            } 
        }
         
        heropaneldetail.Refresh(icon.herosave);
        chooseItem(icon.Index, anim);
    }
    public void chooseItem(int pos, bool anim)
    { 
        // The list scrolls so the item at pos - 1 shows, and the side arrows are then set from the
        // scroll position.
        itemlistObj.ScrollToView(pos - 1, anim, true);

        GObject leftarrow = gcom.GetChild("leftarrow");
        GObject rightarrow = gcom.GetChild("rightarrow");

        ScrollPane pane = itemlistObj.scrollPane;
        // space is half an item's width as a fraction of the content width. Example: items 200
        // wide in content 2000 wide give 0.05, so the left arrow hides at percX up to 0.05 and the
        // right one from 0.95. If the content exceeds the view by no more than half an item, both
        // arrows hide; the list needs at least one child.
        float space = (itemlistObj.GetChildAt(0).actualWidth / 2) / pane.contentWidth;

        if (pane.contentWidth - pane.viewWidth > itemlistObj.GetChildAt(0).actualWidth / 2)
        {
            if (pane.percX <= space)
            {
                leftarrow.visible = false;
                rightarrow.visible = true;
            }
            else if (pane.percX >= (1 - space))
            {
                leftarrow.visible = true;
                rightarrow.visible = false;
            }
            else
            {
                leftarrow.visible = true;
                rightarrow.visible = true;
            }
        }
        else
        {
            leftarrow.visible = false;
            rightarrow.visible = false;
        }

    }
    public override void Dispose()
    {
        
        // Clearing herosave makes the first choice after a reopen count as a change and play its
        // sound, and RefreshRedPoint skips the detail refresh until a hero is chosen.
        heropaneldetail.herosave = null;

        base.Dispose();
    }
    public override void Show(bool b)
    {
        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/hero");
            GComponent gcom1 = UIPackage.CreateObject("hero", "HeroPanel").asCom;
            GRoot.inst.AddChild(gcom1);
            Init(gcom1);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
        }

        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            // Hiding refreshes TeamPanel when it has a transform, closes the UI, removes the hero
            // package and disposes, so the next Show rebuilds from scratch.
            if (TeamPanel.GetInstance().transform)
            {
                TeamPanel.GetInstance().RefreshAll();
            }
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/hero");
            Dispose();
        }
    }

    public bool RefreshRedPoint()
    {
        // The detail panel is refreshed first so its slot red points match the current save.
        if (heropaneldetail != null && heropaneldetail.transform != null && heropaneldetail.herosave != null)
        {
            heropaneldetail.Refresh(heropaneldetail.herosave);
        }
        
        MainMenu.GetInstance().herobtn.asCom.GetController("redpoint").selectedIndex = 0;
        // With icons built, each visible icon's red point is recomputed, and the main button is
        // set if any icon qualifies. Without icons, saved heroes are checked directly and the
        // first match returns true.
        if (heroiconlist.Count > 0)
        {
            bool ret = false;
            for (int i = 0; i < heroiconlist.Count; i++)
            {
                if (heroiconlist[i].gcom.visible)
                {
                    heroiconlist[i].SetControllerState("redpoint", 0);
                    // An icon gets a red point when its hero is in battle, entry j of its
                    // equipment list is null, and equipment of position j + 1 with host 0 exists,
                    // once the equipment guide is over. break leaves only the innermost loop, so
                    // every icon is still checked.
                    if (GameManager.GetInstance().savedata.IsOnBattle(heroiconlist[i].herosave.id) > 0)
                    {
                        List<EquipSave> equiplist = GameManager.GetInstance().savedata.GetEquipSaveListByHero(heroiconlist[i].herosave.id);
                        for (int j = 0; j < equiplist.Count; j++)
                        {
                            if (equiplist[j] == null)
                            {
                                List<EquipSave> list = GameManager.GetInstance().savedata.GetEquipSaveListByPos(j + 1);
                                foreach (EquipSave item in list)
                                {
                                    if (item.host == 0 && GuideEquip.GetInstance().guideOver)
                                    {
                                        heroiconlist[i].SetControllerState("redpoint", 1);
                                        MainMenu.GetInstance().herobtn.asCom.GetController("redpoint").selectedIndex = 1;
                                        ret = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;

        }
        else
        {
            // Same rule as above, but only the main menu button is set, and the search stops at
            // the first match.
            List<HeroSave> herolist = GameManager.GetInstance().savedata.herolist;

            for (int i = 0; i < herolist.Count; i++)
            {
                if (GameManager.GetInstance().savedata.IsOnBattle(herolist[i].id) > 0)
                {
                    List<EquipSave> equiplist = GameManager.GetInstance().savedata.GetEquipSaveListByHero(herolist[i].id);
                    for (int j = 0; j < equiplist.Count; j++)
                    {
                        if (equiplist[j] == null)
                        {
                            List<EquipSave> list = GameManager.GetInstance().savedata.GetEquipSaveListByPos(j + 1);
                            foreach (EquipSave item in list)
                            {
                                if (item.host == 0 && GuideEquip.GetInstance().guideOver)
                                {
                                    MainMenu.GetInstance().herobtn.asCom.GetController("redpoint").selectedIndex = 1;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }



        }
        return false;
    }

    public void ShowAttributeChange(Attribute befor, Attribute after)
    {
        List<string> names = new List<string>();
        List<float> vals = new List<float>(); 

        // Only stats whose difference is nonzero become pop-ups, in the order maxhp, att, def,
        // speed.
        if (after.maxhp - befor.maxhp != 0)
        {
            names.Add("生命");
            vals.Add(after.maxhp - befor.maxhp);
        }

        if (after.att - befor.att != 0)
        {
            names.Add("攻击");
            vals.Add(after.att - befor.att);
        }
        if (after.def - befor.def != 0)
        {
            names.Add("防御");
            vals.Add(after.def - befor.def);
        }
        if (after.speed - befor.speed != 0)
        {
            names.Add("速度");
            vals.Add(after.speed - befor.speed);
        }

        for (int i = 0; i < names.Count; i++)
        {
            GComponent gcom2 = UIPackage.CreateObject("hero", "AttributeChange").asCom;
            GRoot.inst.AddChild(gcom2);
            Transition t = null;
            // Gains show as +value; losses set controller c2 to 1 and show the absolute value
            // after a minus sign.
            if (vals[i] > 0)
            {
                t = gcom2.GetTransition("up");
                gcom2.text = names[i] + " +" + vals[i];
            }
            else
            {
                gcom2.GetController("c2").selectedIndex = 1;
                t = gcom2.GetTransition("up");
                gcom2.text = names[i] + " -" + Math.Abs(vals[i]);
            }

            GObject guang = heropaneldetail.gcom.GetChild("guang");
            // Each pop-up is placed to the right of the detail panel's guang object, offset by
            // half of both widths, in root coordinates.
            Vector3 v = guang.LocalToRoot(new Vector2(guang.size.x / 2 + gcom2.size.x / 2, 0), GRoot.inst);

            gcom2.position = v;
            gcom2.GetChild("title").alpha = 0;

            // Each pop-up plays once after a delay of 0.5 s times its position, so three changes
            // start at 0, 0.5 and 1 s. When it ends, it disposes itself and, while the equipment
            // guide is unfinished, continues it, once per pop-up.
            t.Play(1, 0.5f * i, delegate {
                gcom2.Dispose();
                if (!GuideEquip.GetInstance().guideOver)
                {
                    GuideEquip.GetInstance().GoOnGuide();
                }
            });
        }
    }

}

/// <summary>
/// Wraps one heroicon entry: its TV button forwards key choice to onchoose and clicks to onclick,
/// and Refresh fills the name, icon, level and quality from a hero save.
/// </summary>
public class HeroIcon : GPanelBase
{
    public int Index;
    public HeroSave herosave;

    public TVBtnG tvbtnG;
    public System.Action onchoose;
    public System.Action onclick;

    public override void Init(GComponent c)
    {
        base.Init(c);

        this.tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);

        gcom.onClick.Add(OnClick);
        this.tvbtnG.tvonchoose = this.OnChoose;

        SetControllerState("c1", 0);
        SetControllerState("c2", 0);
    }

    public void Refresh(HeroSave _save)
    {
        this.herosave = _save;

        HeroInfo info = herosave.GetInfo();
        gcom.text = info.name;
        // The icon is looked up by URL in the Lib package.
        gcom.icon = "ui://Lib/" + info.icon;

        gcom.GetChild("lv").text = "" + herosave.lv;
        // Controller c2 shows the hero's quality cast to int.
        SetControllerState("c2", (int)info.quality);
    }
    void OnChoose()
    {
        if (this.onchoose != null)
        {
            this.onchoose.Invoke();
        } 
    }
    void OnClick()
    {
        if (this.onclick != null)
        {
            this.onclick.Invoke();
        } 
    }


}

/// <summary>
/// Adds four equipment slots and their key control to the hero details; Refresh reads the slots
/// that Init builds, so Init must run first.
/// </summary>
public class HeroPanelDetail : HeroDetail
{
    public ControlUITVG control;

    private List<GObject> equiplsit = new List<GObject>();
    private List<EquipItem> equipitems = new List<EquipItem>();
    public List<EquipItem> equipitemList = new List<EquipItem>();

    private int oldPower;
    public HeroSave herosave;

    public override void Init(GComponent c)
    {
        base.Init(c);
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        control.backAction = delegate () {
            HeroPanel.GetInstance().Close();
        };
        equiplsit.Clear();
        equipitems.Clear();
        List<TVBtnG> tablelist = new List<TVBtnG>();
        // Slots come from the children equip1 to equip4, and Index 1 to 4 matches the equipment
        // positions.
        for (int i = 0; i < 4; i++)
        {
            GObject equip = c.GetChild("equip" + (i + 1));
            EquipItem equipitem = new EquipItem();
            equipitemList.Add(equipitem);
            equipitem.Init(equip.asCom);
            equipitem.Index = i + 1;
            equipitem.onclick = delegate () {
                EquipClick(equipitem);
            };
            // Choosing a slot with the keys greys every hero except the chosen one.
            equipitem.onchoose = delegate ()
            {
                HeroPanel.GetInstance().HeroListGary(true);
            };
            tablelist.Add(equipitem.tvbtnG);
            equiplsit.Add(equip);
            equipitems.Add(equipitem);
        }
        control.refreshButtonsTable(tablelist, tablelist.Count, tablelist.Count,0,0,0);

        // When focus comes back to the detail panel, red points are recomputed.
        control.onPanelBack = delegate () {
             HeroPanel.GetInstance().RefreshRedPoint();
        };
    }

    public void EquipClick(EquipItem equipitem)
    {
        // Mirrors the hero icon click: if the hero list has focus, focus first moves here, and
        // from any other control the click is ignored. Unlike an icon click, the slot's action
        // always runs after it is chosen.
        if (UIControlG.NowShowControlUITV != null)
        {
            if (UIControlG.NowShowControlUITV != equipitem.tvbtnG.myControlUITV)
            {
                if (UIControlG.NowShowControlUITV == HeroPanel.GetInstance().control)
                {
                    UIControlG.GetInstance().changeTopUI(equipitem.tvbtnG.myControlUITV.gameObject);
                }
                else
                {
                    return;
                }
            }
        }

        if (control.nowBtn != null && control.nowBtn != equipitem.tvbtnG)
        {
            control.ChangeChooseBtn(equipitem.tvbtnG);
        }
        onClick(equipitem.Index);
    }

    private void onClick(int index)
    {
        List<EquipSave> _listsave = GameManager.GetInstance().savedata.GetEquipSaveListByPos(index);
        if (_listsave.Count == 0)
        {
            // With no equipment for this position, a notice offers to open PubPanel with button 4
            // chosen.
            NoticePanel.GetInstance().Refresh("没有可穿戴的装备", false, delegate () {
                PubPanel.GetInstance().Show(true);
                PubPanel.GetInstance().control.ChangeChooseBtn(4);
            },false,false);
            
            return;
        }

        // The hero's fight power before the change is kept in oldPower, then the equipment change
        // panel opens for this hero and position.
        oldPower = GameManager.GetInstance().GetHeroAttribute(herosave.id, herosave.lv, herosave.step, null).fightpower;
        Debug.Log(" equip :"+ index + " oldPower:" + oldPower);
        ChangeEquipPanel.GetInstance().open(herosave.id, index);
    }

    public void Refresh(HeroSave _herosave)
    {
        // A null save leaves the current details unchanged.
        if (_herosave == null)
        {
            return;
        }
        this.herosave = _herosave;
        Refresh(herosave.id, herosave.lv);

        // Each of the four slots reads entry i, so the list must hold at least four entries, null
        // for an empty slot; an empty slot hides its n0 child.
        List<EquipSave> equiplist = GameManager.GetInstance().savedata.GetEquipSaveListByHero(herosave.id);
        List<int> equiponing = new List<int> { 0 , 0 , 0 , 0 };
        for (int i = 0; i < equipitems.Count; i++)
        {
            equipitems[i].Refresh(equiplist[i], true, true);
            if (equiplist[i] == null)
            {
                equipitems[i].gcom.GetChild("n0").alpha = 0; 
            }
            else
            {
                equipitems[i].gcom.GetChild("n0").alpha = 1;
            }
            equipitems[i].SetControllerState("redpoint", 0);
            // For an in-battle hero's empty slot, the first equipment of that position with host 0
            // whose id is not yet in equiponing is recorded for the slot. The slot gets a red
            // point only once the equipment guide is over, but the id is recorded either way.
            if (GameManager.GetInstance().savedata.IsOnBattle(herosave.id) > 0 && equiplist[i] == null)
            {
                List<EquipSave> list = GameManager.GetInstance().savedata.GetEquipSaveListByPos(i + 1);
                foreach (EquipSave item in list)
                {
                    if (item.host == 0)
                    {
                        bool con = false;
                        foreach (int id in equiponing)
                        {
                            if (id == item.id)
                            {
                                con = true;
                            }
                        }
                        if (!con)
                        {
                            equiponing[i] = item.id;
                            if (GuideEquip.GetInstance().guideOver)
                            {
                                equipitems[i].SetControllerState("redpoint", 1);
                            }
                            break;
                        } 

                    }
                }
            }
        }


    }

}
