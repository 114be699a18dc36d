/*
 * Drives one character figure on the main menu: it wanders around its start point, says lines in
 * speech bubbles, and shows a training state. Init hooks FixedUpdate onto the object's
 * MonoComponent and sets the walk range and the timers. On each tick FixedUpdate moves a live
 * bubble along with the skeleton's "hp" bone, or counts down to TalkLogic if there is no bubble.
 * It also picks a new walk target every 10 to 15 seconds. TalkLogic chooses a line based on
 * training, leader status, guide progress and map progress, and Talk creates a bubble that removes
 * itself after a set time.
 */
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using Spine.Unity;
using UnityEngine;

//战娘行走动画
public class mainHero : GPanelBase
{
    public int heroid;
    /// <summary>
    /// A leader does not walk and has its own set of lines.
    /// </summary>
    public bool leader = false;
    /// <summary>
    /// When true, TalkLogic returns at once and the figure never speaks.
    /// </summary>
    public bool noTalk = true;
    bool istraining = false;
    Vector3 targetpos;
    public GComponent talkCom;
    public SkeletonAnimation skeleton;

    /// <summary>
    /// Walk range in whole pixels, 50 on each side of the start x. For example, a start x of 300
    /// gives 250 to 350.
    /// </summary>
    int walkleft;
    int walkright;

    /// <summary>
    /// Countdowns in seconds. The walk timer runs every tick, while the talk timer runs only when
    /// no bubble is showing.
    /// </summary>
    float timecountingWalk;
    float timecountingTalk;

    public override void Init(GComponent c)
    {
        base.Init(c);
        // An existing MonoComponent is reused so only one FixedUpdate hook is attached to the
        // object.
        if (c.displayObject.gameObject.GetComponent<MonoComponent>())
        {
            c.displayObject.gameObject.GetComponent<MonoComponent>().OnFixedUpdate = FixedUpdate;
        }
        else
        {
            var t = c.displayObject.gameObject.AddComponent<MonoComponent>();
            t.OnFixedUpdate = FixedUpdate;
        }

        targetpos = c.position;
        walkleft = (int)c.position.x - 50;
        walkright = (int)c.position.x + 50;
        timecountingWalk = UnityEngine.Random.Range(10f, 15f);
        timecountingTalk = UnityEngine.Random.Range(5f, 10f);
    }
    public void Refresh()
    {
        if (GameManager.GetInstance().savedata.IsOnTrain(heroid))
        {
            SetControllerState("c1", 1);
            istraining = true;
        }
        else
        {
            SetControllerState("c1", 0);
            istraining = false;
        }

        // A leader drops its current bubble and gets a zero talk timer, so it speaks on the next
        // tick that finds no bubble.
        if (leader)
        {
            if (talkCom != null)
                talkCom.Dispose();
            timecountingTalk = 0;
        }

        Show(true);
    }
    void FixedUpdate()
    {
        // While a bubble is alive it follows the "hp" bone, and the talk countdown is paused.
        if (talkCom != null && talkCom.displayObject.gameObject)
            talkCom.displayObject.gameObject.transform.position = (skeleton.transform.Find("hp")).position;
        else
        {
            timecountingTalk -= Time.deltaTime;
            if (timecountingTalk <= 0)
            {
                TalkLogic();
                timecountingTalk = UnityEngine.Random.Range(5f, 10f);
            }
        }
        timecountingWalk -= Time.deltaTime;
        if (timecountingWalk <= 0)
        {
            // Only x is picked at random within the range, so the figure moves along a horizontal
            // line.
            targetpos = new Vector3(UnityEngine.Random.Range(walkleft, walkright), targetpos.y);
            timecountingWalk = UnityEngine.Random.Range(10f, 15f);
        }

        // Leaders keep picking targets but never move toward them.
        if (!leader)
            MoveToTarget();
    }

    // 说话逻辑
    void TalkLogic()
    {
        if (noTalk)
            return;
        // The chance to speak is split across all figures so the menu does not get too noisy. With
        // 3 figures it is 30 / 3 = 10 percent per attempt. Integer division gives 0 once there are
        // more than 30 figures. An empty list is counted as 1 so the division never divides by
        // zero.
        int talkmaxnum = 30;
        int hnum = MainMenu.GetInstance().herolist.Count < 1 ? 1 : MainMenu.GetInstance().herolist.Count;
        talkmaxnum = 30 / hnum;
        List<string> talklist = new List<string>();
        if (istraining)
        {
            // Random.Range(0, 100) returns 0 to 99, so a value below talkmaxnum gives exactly
            // talkmaxnum percent.
            if (UnityEngine.Random.Range(0, 100) < talkmaxnum)
            {
                if (GameManager.GetInstance().savedata.IsTrainOver(heroid))
                    Talk("训练完成拉！快去训练场看看", 3);
                else
                    Talk("可以使用<img src='ui://Lib/UI_ZJM_zs' width='40' height='40'/>快速完成训练", 3);
            }

        }
        else if (leader)
        {
            // With no team members set, this warning always wins and stays up for 15 seconds.
            if (GameManager.GetInstance().savedata.GetTeamCount() <= 0)
            {
                Talk("不上阵战娘的话是没法参加战斗的！", 15);
            }
            else if (UnityEngine.Random.Range(0, 100) < 50)
            {
                // Only guide step 3 of slot 0 adds this line. Tips are added as later guide steps
                // are reached, and if none apply the list stays empty and nothing is said.
                if (GameManager.GetInstance().savedata.account.guide[0] < 4 && GameManager.GetInstance().savedata.account.guide[0] > 2)
                {
                    talklist.Add("我的法力已经耗尽，接下来就靠你了。");
                }
                if (GameManager.GetInstance().savedata.account.guide[0] > 4)
                {
                    talklist.Add("最多可以上阵9个战娘");
                    talklist.Add("解锁训练场，可以同时训练多个战娘。");
                    talklist.Add("想获得强力战娘，去试试至尊召唤吧。");
                    talklist.Add("战娘升星后，实力会大幅提升。");
                    talklist.Add("召唤到相同战娘，星数便会提升！");
                    talklist.Add("图鉴可以查看战娘传记哦");
                }
                if (GameManager.GetInstance().savedata.account.guide[2] > 1)
                {
                    talklist.Add("想获得极品装备，去试试至尊召唤吧。");
                    talklist.Add("扫荡可以快速获得装备碎片。");
                    talklist.Add("拿到最强王者称号的人才能拯救这个世界！");
                }
            }
            else if (GameManager.GetInstance().savedata.account.guide[0] > 4)
            {
                switch (GameManager.GetInstance().savedata.NewMapSceneID)
                {
                    case 1:
                        talklist.Add("森林里有些异常，怪物们都突然暴躁了起来。");
                        talklist.Add("果冻怪虽然很弱,但是它们擅长群体行动。");
                        talklist.Add("森林里还有可怕的熊战士,它们破坏力惊人。");
                        talklist.Add("公会首要任务就是通过精灵之森,快去吧。");
                        talklist.Add("魔王太厉害了,现在我们没有对抗它的力量。");
                        talklist.Add("只要消灭黄金剑齿虎,公会的名声就会起来。");
                        break;
                    case 2:
                        talklist.Add("公会粮食库存不多了,快去狩猎野猪吧。");
                        talklist.Add("我已经迫不及待的想烹饪可口的猪腿肉了。");
                        talklist.Add("狡猾鹦鹉十分卑鄙,别被它的外表欺骗了。");
                        talklist.Add("蝙蝠一家都是难缠的对手,要小心为妙。");
                        talklist.Add("铁甲野猪王有上好的火腿肉,快去狩猎吧。");
                        talklist.Add("快去帮我狩猎野猪吧,我的厨艺可是棒棒的。");
                        break;
                    case 3:
                        talklist.Add("哥布林突然变得暴躁,前去它们的要塞调查。");
                        talklist.Add("哥布林企图和鱼人联手,快去消灭它们。");
                        talklist.Add("消灭皇家鱼人首领就能瓦解它们的联盟军。");
                        talklist.Add("鱼人萨满有很强大的法术,要小心应对。");
                        break;
                    case 4:
                        talklist.Add("骷髅大军突然复活,快去调查其中的原因吧。");
                        talklist.Add("恶魔巫师擅长大范围伤害攻击,要小心对付。");
                        talklist.Add("要阻止骷髅们的复活,快去摧毁它们的基地。");
                        talklist.Add("想摧毁它们的基地,必须消灭恶魔骑士领主。");
                        break;
                    case 5:
                        talklist.Add("终于查到魔王行踪了,决战的时刻即将来临。");
                        talklist.Add("尽快把魔王的手下消灭掉,好让它孤立无援。");
                        talklist.Add("魔王的亲卫军有够难缠的,消灭它们。");
                        talklist.Add("决战的时刻就要到了,公会的荣誉靠你们了。");
                        talklist.Add("消灭魔王,拯救这个世界！");
                        break;
                    case 6:
                        talklist.Add("快去森林看看,果冻怪变得好奇怪。");
                        talklist.Add("弱小的果冻怪竟然变得如此强大,太可怕了。");
                        talklist.Add("森林里还有可怕的熊战士,它们破坏力惊人。");
                        talklist.Add("小心黄金剑齿虎,它变得更难对付了。");
                        talklist.Add("我现在担心的是,难道魔王又复活了？");
                        break;
                    case 7:
                        talklist.Add("野猪也变得狂暴起来了,要狩猎它们更难了。");
                        talklist.Add("铁甲野猪王也被魔王复活了,快去消灭它。");
                        talklist.Add("虽然很想烹饪猪肉,但目前有更重要的任务。");
                        talklist.Add("蝙蝠一家都是难缠的对手,要小心为妙。");
                        talklist.Add("魔王的势力已经波及到野兽哨塔了。");
                        break;
                    case 8:
                        talklist.Add("哥布林和鱼人又找到新的基地了,快去看看。");
                        talklist.Add("听说鱼人族又有了新的首领,太可怕了。");
                        talklist.Add("鱼人萨满有很强大的法术,要小心应对。");
                        talklist.Add("哥布林忘了上次的教训,给它们点颜色瞧瞧。");
                        break;
                    case 9:
                        talklist.Add("恶魔领主又带领骷髅大军来了,快去看看。");
                        talklist.Add("恶魔巫师擅长大范围伤害攻击,要小心对付。");
                        talklist.Add("恶魔领主是魔王最忠心的仆人,必须消灭它。");
                        talklist.Add("就快要和魔王再次见面了,好怕怕啊。");
                        break;
                    case 10:
                        talklist.Add("我感受到魔王的力量比上一次更强了。");
                        talklist.Add("这次一定要完全消灭魔王,不能再让它跑了。");
                        talklist.Add("决战的时刻来临了,公会的荣誉就靠你们了。");
                        talklist.Add("它们就快要失败了,胜利属于正义的一方。");
                        break;
                    default:
                        talklist.Add("你拯救了这个世界！");
                        break;
                }
            }
            if (talklist.Count > 0)
                Talk(talklist[UnityEngine.Random.Range(0, talklist.Count)], 6);
        }
        else
        {
            if (UnityEngine.Random.Range(0, 100) < talkmaxnum)
            {
                talklist.Add("好无聊...想战斗！");
                talklist.Add("训练场提升自己的等级后，就能变强！");
                talklist.Add("必须提升星数才行！");
                talklist.Add("我想成为最强战娘！");
                if (talklist.Count > 0)
                    Talk(talklist[UnityEngine.Random.Range(0, talklist.Count)], 6);
            }
        }
    }
    void Talk(string s, float sec)
    {
        // The bubble is a child of this figure's component and destroys itself after sec seconds
        // through WaitDispose. talkCom keeps a reference to it so FixedUpdate can tell whether a
        // bubble is showing.
        var t = UIPackage.CreateObject("Lib", "talk01");
        gcom.AddChild(t);
        t.text = s;
        t.displayObject.gameObject.AddComponent<WaitDispose>().StartDispose(t, sec);
        talkCom = t.asCom;
        talkCom.displayObject.gameObject.transform.position = (skeleton.transform.Find("hp")).position;
    }
    public void ClearTalk()
    {
        if (talkCom != null && talkCom.displayObject.gameObject)
            talkCom.Dispose();
    }
    bool MoveToTarget()
    {
        // Reaching within 1 unit counts as arrival. If walk was playing, idle is forced to
        // restart. Returns true on arrival and false while still moving.
        if (Vector2.Distance(gcom.position, targetpos) < 1)
        {
            if (skeleton.state.GetCurrent(0).Animation.Name == "walk")
                SetAniamtion("idle", true, true);
            return true;
        }
        var dis = (targetpos - gcom.position).normalized;
        // The skeleton faces the way it moves by the sign of its x scale. A direction of exactly
        // zero is treated as moving left.
        if (dis.x > 0)
        {
            skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x), skeleton.transform.localScale.y, 1);
        }
        else
        {
            skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x) * -1, skeleton.transform.localScale.y, 1);
        }
        // Moves at 25 units per second along the normalised direction.
        gcom.position = gcom.position + dis * 25 * Time.deltaTime;
        SetAniamtion("walk", false, true);
        return false;
    }

    public void SetAniamtion(string n, bool r, bool l)
    {
        // The animation is started again only if it is a different one or if r forces a restart.
        // That lets MoveToTarget call it on every tick without resetting walk.
        if (skeleton.state.GetCurrent(0).Animation.Name != n || r)
        {
            skeleton.state.SetAnimation(0, n, l);
        }
    }
    public void AddAniamtion(string n, float time)
    {
        // Queues a looping animation on track 0 to start after the given delay.
        skeleton.state.AddAnimation(0, n, true, time);
    }
}
