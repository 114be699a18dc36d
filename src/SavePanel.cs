/*
 * Shows a server save archive as a card and orders such cards. SaveListIcon displays the archive's
 * name, device, last write time and restore counts. It adds a remaining-restore count measured
 * against the same-device or different-device threshold from ServerSaveData, and it opens
 * SaveDetailPanel on click. SaveListIconComparor puts same-device archives first and newer
 * archives before older ones.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using GSDKUnityLib.Account.WXLogin;
using LitJson;
using UnityEngine;

public class SaveListIcon :GPanelBase
{
    /// <summary>
    /// gamearchiving and isSameDevice must be set before Refresh, which reads both.
    /// </summary>
    public GameArchiving gamearchiving;
    public TVBtnG tvbtnG;
    private int index;
    public bool isSameDevice;
    public override void Init(GComponent c)
    {
        base.Init(c);
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);
        gcom.onClick.Add(OnClick);
        tvbtnG.tvonchoose = OnChoose;
    }
    public void Refresh(int id)
    {
        index = id;
        gcom.GetChild("nickname").text = "角色名："+gamearchiving.Name;
        gcom.GetChild("devicename").text = gamearchiving.Device;
        gcom.GetChild("time").text = "最后更新时间:"+gamearchiving.LastWriteTime.ToShortDateString()+" "+ gamearchiving.LastWriteTime.ToShortTimeString();
        gcom.GetChild("count1").text = "同设备回档次数:" + gamearchiving.SameDeviceAccessTimes;
        gcom.GetChild("count2").text = "不同设备回档次数:" + gamearchiving.DifferentDeviceAccessTimes;

        // A threshold of 0 leaves the remaining count blank. Otherwise the count is the threshold
        // minus the uses, floored at 0: threshold 3 with 1 use shows 2, and with 5 uses shows 0.
        if (isSameDevice)
        {
            if (ServerSaveData.GetInstance().conf.SameDeviceAccessTimesThreshold == 0)
                gcom.GetChild("count").text = string.Empty;
            else
            {
                int count = ServerSaveData.GetInstance().conf.SameDeviceAccessTimesThreshold - gamearchiving.SameDeviceAccessTimes;
                if (count <0)
                    count = 0;
                gcom.GetChild("count").text = "剩余找回次数:" + count;
            }


        }
        else
        {
            if (ServerSaveData.GetInstance().conf.DifferentDeviceAccessTimesThreshold == 0)
                gcom.GetChild("count").text = string.Empty;
            else
            {
                int count = ServerSaveData.GetInstance().conf.DifferentDeviceAccessTimesThreshold - gamearchiving.DifferentDeviceAccessTimes;
                if (count < 0)
                    count = 0;
                gcom.GetChild("count").text = "剩余找回次数:" +count;
            }
                
        }
        
    }

    private void OnChoose()
    {
        // Only a positive index scrolls the list.
        if(index>0)
            SaveListPanel.GetInstance().chooseItem(index, true);
    }

    private void OnClick()
    {
        
        SaveDetailPanel.GetInstance().Refresh(gamearchiving);

    }

}

public class SaveListIconComparor : IComparer<SaveListIcon>
{
    public int Compare(SaveListIcon x, SaveListIcon y)
    {
        // Returns -1 to put x first, so a later LastWriteTime sorts earlier, and equal times
        // compare as 0.
        if (x.isSameDevice == y.isSameDevice)
        {
            if(x.gamearchiving.LastWriteTime>y.gamearchiving.LastWriteTime)
                return -1;
            else if (x.gamearchiving.LastWriteTime == y.gamearchiving.LastWriteTime)
                return 0;
            else
                return 1;
        }
        else
        {
            if (x.isSameDevice && !y.isSameDevice)
                return -1;
            else
                return 1;
        }
    }
}
