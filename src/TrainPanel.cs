/*
 * Hub panel for the three training slots. Init wraps the children named "1" to "3" as TrainPosUI
 * cards with posid 1 to 3. Refresh and RefreshAll ask each card to rebuild and store the TV button
 * the card returns into control.buttons at the card's index, then refresh the controller. It also
 * prices slot unlocks and sets the main menu red point from the training saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using Spine.Unity;
using LitJson;

public class TrainPanel : GPanelBase
{
    ControlUITVG control;
    private static TrainPanel _instance;
    public List<TrainPosUI> posList = new List<TrainPosUI>();

    public static TrainPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TrainPanel();
        }
        return _instance;
    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        posList.Clear();
        control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
        GObject tuichu = c.GetChild("CloseBtn");
        tuichu.onClick.Add(Close);
        control.backBtn = UIManager.GetInstance().AddTvBtnG(tuichu);
        for (int i = 0; i < 3; i++)
        {
            TrainPosUI posUi = new TrainPosUI();
            posUi.Init(c.GetChild(i + 1 + string.Empty).asCom);
            posUi.posid = i + 1;
            posList.Add(posUi);
        }

        // One null placeholder per slot, so that control.buttons has three entries for Refresh and
        // RefreshAll to replace.
        List<TVBtnG> bl = new List<TVBtnG>();
        bl.Add(null);
        bl.Add(null);
        bl.Add(null);

        control.refreshButtonsTable(bl, bl.Count, 3, bl.Count / 3);
        // Going back from this panel makes the main menu visible again.
        control.onPanelBack = delegate () {
            MainMenu.GetInstance().gcom.visible = true;
        };

    }

    /// <summary>
    /// id is matched against each card's posid, not its list index.
    /// </summary>
    public void Refresh(int id)
    {
        for (int i = 0; i < posList.Count; i++)
        {
            if (posList[i].posid == id)
            {
                control.buttons[i] = posList[i].Refresh();
            }
        }
        control.refresh();
    }

    public void RefreshAll()
    {
        for (int i = 0; i < posList.Count; i++)
        {
            control.buttons[i] = posList[i].Refresh();
        }
        control.refresh();
    }

    public override void Dispose()
    {
        if (MainMenu.GetInstance()!=null) MainMenu.GetInstance().RefreshHero();
        UIManager.GetInstance().RefershAccount();
        base.Dispose();
    }

    public override void Show(bool b)
    {

        if (gcom == null || transform == null)
        {
            UIPackage.AddPackage("ui/train");
            GComponent p = UIPackage.CreateObject("train", "TrainPanel").asCom;
            GRoot.inst.AddChild(p);
            Init(p);
            gcom.fairyBatching = true;
            gcom.MakeFullScreen();
            // The full refresh runs only when the panel is first built.
            RefreshAll();
        }
        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            UIPackage.RemovePackage("ui/train");
            Dispose();
            // Closing the panel at guide step 5 moves the guide on.
            if (GameManager.GetInstance().savedata.account.guide[0] == 5)
                GameManager.GetInstance().CheckGuide();
        }
    }

    /// <summary>
    /// Returns 200 when exactly two training saves exist and there is more than one slot, otherwise
    /// 100. With slots 1 and 2 unlocked, the third costs 200.
    /// </summary>
    public int UnlockPrice()
    {
        for (int i = 1; i < posList.Count; i++)
        {
            if (GameManager.GetInstance().savedata.trainsaves.Count == 2) return 200;
        }
        return 100;
    }


    /// <summary>
    /// Returns false only when exactly two training saves exist. TrainPosUI uses this to hold
    /// locked slot 3 in an unavailable state until then.
    /// </summary>
    public bool UnlockDouble()
    {
        for (int i = 1; i < posList.Count; i++)
        {
            if (GameManager.GetInstance().savedata.trainsaves.Count == 2) return false;
        }
        return true;
    }

    /// <summary>
    /// Counts the slots 1 to 3 that have a save but no hero assigned.
    /// </summary>
    int UnlockNum()
    {
        int unlocknum = 0;
        for (int i = 1; i <= 3; i++)
        {
            if (GameManager.GetInstance().savedata.GetTrainSave(i) != null)
            {
                if (GameManager.GetInstance().savedata.GetTrainSave(i).heroid == 0)
                {
                    unlocknum++;
                }
            }
        }
        return unlocknum;
    }

    /// <summary>
    /// Clears the red point first and leaves it off until the guide is over. It turns on for the
    /// first slot that is either empty while a trainable hero exists, or whose training end time
    /// has passed. The end time uses the same start-plus-minutes rule as the slot cards.
    /// </summary>
    public void RefreshRedPoint()
    {
        MainMenu.GetInstance().trainbtn.asCom.GetController("redpoint").selectedIndex = 0;
        if (!Guide04.GetInstance().guideOver)
        {
            return;
        }
        for (int i = 1; i <= 3; i++)
        {
            TrainSave trainSave= GameManager.GetInstance().savedata.GetTrainSave(i);
            if (trainSave!=null)
            {
                if (trainSave.heroid == 0 && GameManager.GetInstance().savedata.GetCanTrainHeroNum(true)>0)
                {
                    MainMenu.GetInstance().trainbtn.asCom.GetController("redpoint").selectedIndex = 1;
                    return;
                }
                else if(trainSave.heroid != 0)
                {
                    HeroSave heroSave = GameManager.GetInstance().savedata.GetHeroSave(trainSave.heroid);
                    float needTime = GameManager.GetInstance().localdata.GetHeroUpdateTime(heroSave.lv, trainSave.targetlv);
                    DateTime targettime = DateTime.Parse(trainSave.traintime).AddMinutes((double)needTime);
                    TimeSpan timeSpan = targettime.Subtract(TimeUtil.GetNowTime());
                    if (timeSpan.TotalSeconds <= 0)
                    {
                        MainMenu.GetInstance().trainbtn.asCom.GetController("redpoint").selectedIndex = 1;
                        return;
                    }
                }
            }
        }
    }
}
