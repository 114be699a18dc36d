/*
 * One training slot card with two faces: islock for a slot without a save, and isunlock for an
 * unlocked slot. Refresh reads the save for posid, chooses the face with controller c1 (0 locked,
 * 1 unlocked, 2 unavailable) and returns that face's TV button to TrainPanel. A MonoComponent runs
 * FixedUpdate to keep the countdown and red point current. OnClick routes a locked slot to an
 * unlock prompt, an empty slot to hero and monster selection, and a training slot to
 * TrainDetailPanel.
 */
using System;
using FairyGUI;
using UnityEngine;

public class TrainPosUI : GPanelBase
{
    public int posid;
    public TrainSave trainsave;
    DateTime targettraintime;
    HeroSave herosave;
    float trainneedtime;
    GProgressBar slider;
    public GComponent islock;
    public GComponent isunlock;
    TVBtnG btn01;
    TVBtnG btn02;
    

    public TrainPosUI()
    {
       
    }

    public override void Init(FairyGUI.GComponent c)
    {
        base.Init(c);
        islock = c.GetChild("islock").asCom;
        isunlock = c.GetChild("isunlock").asCom;
        btn01 = UIManager.GetInstance().AddTvBtnG(islock);
        btn02 = UIManager.GetInstance().AddTvBtnG(isunlock);
        islock.onClick.Add(OnClick);
        isunlock.onClick.Add(OnClick);
        MonoComponent mono= c.displayObject.gameObject.AddComponent<MonoComponent>();
        mono.OnFixedUpdate = FixedUpdate;
    }

    void FixedUpdate()
    {
        if (trainsave!=null)
        {
            if (trainsave.heroid > 0)
            {
                TimeSpan t = targettraintime.Subtract(TimeUtil.GetNowTime());

                if (t.TotalSeconds <= 0)
                {
                    // The finished face is applied only once, while the red point is still off.
                    if (gcom.GetController("redpoint").selectedIndex==0)
                    {
                        isunlock.GetController("c4").SetSelectedIndex(1);
                        SetControllerState("redpoint",1);
                        if (slider==null)
                        {
                            slider = isunlock.GetChild("timeSlider").asProgress;
                        }
                        slider.value = 100;
                        slider.GetChild("titleShow").text = string.Empty;
                    }

                }
                else
                {
                    isunlock.GetController("c4").SetSelectedIndex(0);
                    SetControllerState("redpoint", 0);
                    if (slider == null)
                    {
                        slider = isunlock.GetChild("timeSlider").asProgress;
                    }
                    slider.value = (float)((trainneedtime * 60 - t.TotalSeconds) / (trainneedtime * 60) * 100);
                    slider.GetChild("titleShow").text = "[color=#FFFAAD,#E86300]" + (t.TotalHours < 10 ? "0" + (int)t.TotalHours : string.Empty + (int)t.TotalHours) + ":" + (t.Minutes < 10 ? "0" + t.Minutes : string.Empty + t.Minutes) + ":" + (t.Seconds < 10 ? "0" + t.Seconds : string.Empty + t.Seconds) + "[/color]";
                }
            }
            else
            {
                // An empty unlocked slot shows a red point only when a trainable hero exists and
                // the guide is over.
                if (GameManager.GetInstance().savedata.GetCanTrainHeroNum(false)>0 && Guide04.GetInstance().guideOver)
                {
                    SetControllerState("redpoint", 1);
                }
                else
                {
                    SetControllerState("redpoint", 0);
                }
            }
        }
    }

    public TVBtnG Refresh()
    {
        trainsave = GameManager.GetInstance().savedata.GetTrainSave(posid);
        // A null save means the slot is locked.
        if (trainsave == null)
        {
            if (TrainPanel.GetInstance().UnlockDouble() && posid == 3)
            {
                SetControllerState("c1",2);
                // canchoose is set on the locked face's button so it can be skipped by the TV
                // focus while slot 3 is unavailable.
                btn01.canchoose = false;
            }
            else
            {
                btn01.canchoose = true;
                SetControllerState("c1",0);
            }
            islock.asCom.GetChild("price").text = TrainPanel.GetInstance().UnlockPrice() + string.Empty;
            return btn01;
        }
        else
        {
            if (trainsave.heroid > 0)
            {
                isunlock.GetController("c2").SetSelectedIndex(1);
                herosave = GameManager.GetInstance().savedata.GetHeroSave(trainsave.heroid);
                trainneedtime = GameManager.GetInstance().localdata.GetHeroUpdateTime(herosave.lv, trainsave.targetlv);
                targettraintime = DateTime.Parse(trainsave.traintime).AddMinutes(trainneedtime);
                isunlock.asCom.GetChild("icon").asLoader.url = "ui://Lib/" + GameManager.GetInstance().localdata.GetHeroInfo(trainsave.heroid).icon;

            }
            else
            {
                isunlock.GetController("c2").SetSelectedIndex(0);
            }
            SetControllerState("c1",1);
            return btn02;   
        }
    }

    public void OnClick()
    {
        if (trainsave != null)
        {
            if (trainsave.heroid == 0)
            {
                ChooseHeroPanel.GetInstance().RefreshByTrain(delegate (int heroid) {
                    TrainReadyPanel.GetInstance().Refresh(delegate (MonsterInfo moninfo) {
                        herosave= GameManager.GetInstance().savedata.GetHeroSave(heroid);
                        int tolevel = herosave.lv;
                        // UnityEngine.Random.Range with ints excludes the maximum, so heroes below
                        // level 20 gain 4 or 5 levels and others gain 3 to 6. The target is capped
                        // at HeroMaxLevel. Example: level 18, cap 20, roll 4; the gap of 2 is not
                        // above 4, so the target is 20.
                        int trainNum = 5;
                        if (herosave.lv<20)
                        {
                            trainNum = UnityEngine.Random.Range(4, 6);
                        }
                        else
                        {
                            trainNum = UnityEngine.Random.Range(3, 7);
                        }
                        if (GameManager.GetInstance().HeroMaxLevel - herosave.lv>trainNum)
                        {
                            tolevel = herosave.lv + trainNum;
                        }
                        else
                        {
                            tolevel = GameManager.GetInstance().HeroMaxLevel;
                        }

                        GameManager.GetInstance().savedata.SetTrainHero(posid, herosave.id, tolevel, moninfo.id);
                        // Refresh reloads trainsave from savedata, so monsterid is set on the new
                        // save object before the detail panel opens.
                        Refresh();
                        trainsave.monsterid = moninfo.id;
                        TrainDetailPanel.GetInstance().Refresh(trainsave);
                    });
                }, trainsave.id);
            }
            else
            {
                TrainDetailPanel.GetInstance().Refresh(trainsave);
            }
            
        }
        else
        {
            // The confirm prompt shows the current unlock price and calls Unlock on confirmation.
            NoticePanel.GetInstance().Refresh("是否使用 " + TrainPanel.GetInstance().UnlockPrice() + "<img src = 'ui://Lib/UI_ZJM_zs' width='40' height='40'/>解锁?",true,Unlock);
        }
    }

    public void Unlock()
    {
        // Slot 1 unlocks without a money check.
        if (posid==1||GameManager.GetInstance().IsMoneyEnough(2, TrainPanel.GetInstance().UnlockPrice(), true))
        {
            GameManager.GetInstance().savedata.AddTrainSave(posid);
            AudioManager.GetInstance().PlaySound("play_magic_cast4");
            TrainPanel.GetInstance().Refresh(posid);
            if (posid!=1)
            {
                // After a paid unlock, card 3 is re-rendered because its availability depends on
                // the number of saves.
                TrainPanel.GetInstance().posList[2].Refresh();
                NoticePanel.GetInstance().Refresh("解锁成功！", false, null);
            }
            
        }
    }

    /// <summary>
    /// Marks any training on the slot as over, then deletes the save, so the card shows as locked
    /// again.
    /// </summary>
    public void Lock()
    {
        if (trainsave != null)
        {
            GameManager.GetInstance().savedata.SetTrainOver(trainsave.id);
        }
        GameManager.GetInstance().savedata.DeleteTrainSave(posid);
        TrainPanel.GetInstance().Refresh(posid);
    }
}
