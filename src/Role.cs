/*
 * Drives one unit in a round-based battle: it moves between its stand position and attack
 * positions, plays Spine animations, keeps head-top HP and rage bars and buff icons current, shows
 * shield and poison effects, and runs the damage, healing and buff math of its skills. Every
 * FixedUpdate keeps its draw order in step with its height and steps it toward targetpos, and
 * coroutines such as attackLogic poll ismovetoTarget to order the steps of an action: move,
 * strike, wait for effects, walk back, then hand control to the BattleManager singleton. Attacks
 * act on the Roles in targetlist through LoseHp, RecoverHp and AddShield, and the hitadd and
 * hitdead flags, cleared by StartRound, limit each rage bonus to once per action.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;
public class Role : MonoBehaviour
{
    /// <summary>
    /// Handles of the running bar animations, kept so that a new refresh or Dispose can stop the
    /// old coroutine before it writes to the bar again.
    /// </summary>
    private Coroutine hpCor;
    private Coroutine spCor;
    /// <summary>
    /// Arrival radius for MoveToTarget, measured in x/y only; SetTargetPos overwrites it for each
    /// move (1.0 plus both sizes when walking to a target, 0.5 at the centre, 0.05 by default).
    /// </summary>
    public float targetdis = 0.05f;//目标点范围 碰撞
    public float speed = 2;//角色移动速度
    public bool deadNotDestroy;//死亡不删除
    public bool relive;//是否可复活
    public RoleType type;//角色类型
    public BattleColumn positionC;//角色位置 前中后
    public BattleRow positionR;//角色位置 上中下
    /// <summary>
    /// Init splits this 1–9 index into a column (1–3, 4–6, 7–9) and a row (index % 3).
    /// </summary>
    public int standindex;//站位index 1-9
    private Vector3 targetpos;//目标点
    public bool ismovetoTarget;//是否移动到了目标点
    public Vector3 standpos;//角色站位
    public List<FairyGUI.GComponent> bufflist = new List<FairyGUI.GComponent>();//buff列表
    /// <summary>
    /// Extra body size, added to the arrival radius when walking up to a target and to the hit
    /// radius of flying effects.
    /// </summary>
    public float sizeOffset=0;//判定距离偏移量
    public List<GameObject> attackFxlist = new List<GameObject>();//使用技能的特效队列
    public List<Role> targetlist = new List<Role>();//攻击的目标列表
    public bool normalattack = true;//普通攻击还是技能攻击
    public bool currentskillCanDead = true;//当前技能可致死
    public SkeletonAnimation skeleton;//技能动画
    /// <summary>
    /// Created in Start and used by changeMatColor, so the tint is set per renderer and the shared
    /// material stays untouched.
    /// </summary>
    private MaterialPropertyBlock mpb;//颜色
    public FairyGUI.GProgressBar hpslider;//头顶血量
    public FairyGUI.GProgressBar spslider;//头顶怒气
    public ParticleSystem shield;//护盾
    /// <summary>
    /// The smallround in which the shield was added; CheckShield removes the shield two small
    /// rounds later.
    /// </summary>
    public int shieldround = 0;//护盾生成弹次
    /// <summary>
    /// attackLogic grants an extra action only while this is 0 and raises it when it does, so this
    /// code allows at most one extra action until the count is set back to 0.
    /// </summary>
    public int againcount = 0;//连击 加速验证
    public ParticleSystem poison;//中毒
    public int poisonround = 0;//中毒回合
    /// <summary>
    /// Set to false when attackLogic starts and back to true when the action ends without an extra
    /// action, or when waitActionOver sees the idle animation.
    /// </summary>
    public bool actionOver = true;//技能action是否播放完毕
    public FairyGUI.GComponent talkCom;//头顶对话框
    public Attribute attribute;//属性
    /// <summary>
    /// Number of LoseHp calls taken; only the call made while it is 0 gives this unit rage.
    /// </summary>
    public int hitcount = 0;//击打次数
    /// <summary>
    /// hitdead and hitadd make the attacker gain 20 rage once for its first hit and once for its
    /// first kill in an action; StartRound clears both.
    /// </summary>
    private bool hitdead;//击打致死
    private bool hitadd;//击打加怒气
    public SkillInfo currentskill;//当前出手使用的技能
    public virtual void Start()
    {
        // Needs a child named "skeleton" with a SkeletonAnimation; FixedUpdate and MoveToTarget
        // use this field with no null check.
        skeleton = transform.Find("skeleton").GetComponent<SkeletonAnimation>();
        mpb = new MaterialPropertyBlock();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void Init(int id,int si)
    {
        // The spawn position becomes both the home point and the current target, so the unit does
        // not move until SetTargetPos is called.
        targetpos = standpos = this.transform.position;
        this.standindex = si;
        // Example: index 5 gives MIDDLE (4–6) and, since 5 % 3 = 2, row SECOND; index 9 gives BACK
        // and, since 9 % 3 = 0, row THIRD.
        if (standindex <= 3) { positionC = BattleColumn.FRONT; }
        else if (standindex <= 6) { positionC = BattleColumn.MIDDLE; }
        else { positionC = BattleColumn.BACK; }//1-9 三排三列 1上3中6下
        if (standindex % 3 == 1) { positionR = BattleRow.FIRST; }
        else if (standindex % 3 == 2) { positionR = BattleRow.SECOND; }
        else { positionR = BattleRow.THIRD; }//如果 一排 6英雄 右侧一排
    }
    /// <summary>
    /// 检查是否在相邻的位置 前中后用
    /// </summary>
    /// <param name="target"></param>
    public bool IsNearBy(int target,BattleColumn targetcolum)
    {
        // The caller passes the target's column; a gap of 1 counts only in that column, so with
        // this unit at 5 in MIDDLE, index 4 or 6 is adjacent when MIDDLE is passed.
        if(targetcolum==this.positionC && Mathf.Abs(target - this.standindex) == 1) { return true; }
        // A gap of 3 counts in any column, so from index 5 both 2 and 8 are adjacent.
        if (Mathf.Abs(target - this.standindex) == 3) { return true; }
        return false;
    }
    #region 角色行为逻辑
    public virtual void FixedUpdate()
    {
        // The talk bubble follows the child "hp" each physics step, mapped from world space to UI
        // space.
        if (talkCom != null && talkCom.displayObject.gameObject)
        {
            talkCom.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint(transform.Find("hp").position);
        }//根据世界坐标转化UI坐标
        // Draw order 500 is set by attackLogic while the unit attacks and is left alone here;
        // otherwise order is |y − 3.2| × 10, so y = 0 gives 32 and y = −1 gives 42, and lower
        // units draw in front.
        if (skeleton.GetComponent<MeshRenderer>().sortingOrder != 500)
        {
            float offset = Mathf.Abs(transform.position.y - 3.2f) * 10;
            this.skeleton.GetComponent<MeshRenderer>().sortingOrder = (int)offset;//根据y坐标变化角色骨骼层级
        }
        if (shield)
        {
            // Shield and poison effects draw one step above the body so the body does not cover
            // them.
            shield.GetComponent<Renderer>().sortingOrder = skeleton.GetComponent<MeshRenderer>().sortingOrder + 1;
        }//护盾穿透
        if (poison)
        {
            poison.GetComponent<Renderer>().sortingOrder = skeleton.GetComponent<MeshRenderer>().sortingOrder + 1;
        }//中毒穿透
        // Called every physics step; attackLogic waits for this flag to turn true before it goes
        // on.
        ismovetoTarget = MoveToTarget();
    }
    #region 血量/怒气
    /// <summary>
    /// 血量改变 动态
    /// </summary>
    /// <returns></returns>
    private IEnumerator hpAni(float value)
    {
        // The gap is split into 10 equal steps, one per physics step; from 80 to 50 each step
        // takes off 3, and the last line sets the exact value to undo float drift.
        float distance = (float)hpslider.value - value;
        for (int i = 0; i < 10; i++)
        {
            hpslider.value -= distance / 10;
            yield return new WaitForFixedUpdate();
        }
        hpslider.value = value;
    }
    /// <summary>
    /// 怒气改变 动态
    /// </summary>
    /// <returns></returns>
    private IEnumerator spAni(float value)
    {
        // At the start a value below 100 switches controller c1 to state 0; at the end a full
        // value switches it to state 1.
        if (value < 100)
        {
            spslider.GetController("c1").SetSelectedIndex(0);
        }
        float distance = (float)spslider.value - value;
        for (int i = 0; i < 10; i++)
        {
            // Each step checks that both bars and the display object still exist, because the bar
            // can be disposed while this coroutine still runs.
            if (hpslider != null&&spslider!=null&&spslider.displayObject!=null&&spslider.displayObject.gameObject!=null&&spslider.displayObject.gameObject.transform!=null)
            {
                spslider.value -= distance / 10;
            }
            yield return new WaitForFixedUpdate();
        }
        if (hpslider != null && spslider != null && spslider.displayObject != null && spslider.displayObject.gameObject != null && spslider.displayObject.gameObject.transform != null)
        {
            spslider.value = value;
        }
        if (value >= 100)
        {
            spslider.GetController("c1").SetSelectedIndex(1);
        }
    }//怒气满了 加皱纹
    public void RefreshSlider(bool isQuick = false)
    {
        if (hpslider != null)
        {
            // Quick mode writes the values at once; otherwise the old coroutine is stopped so that
            // two animations never write to the same bar.
            if (isQuick) {
                hpslider.value = attribute.GetHpPercent() * 100;
            }
            else {
                if (hpCor != null) {
                    StopCoroutine(hpCor);
                }
                hpCor = StartCoroutine(hpAni(attribute.GetHpPercent() * 100));
            }
            // The "lv" label is optional on the bar component, so it is updated only when present.
            if (hpslider.GetChild("lv") != null)
            {
                hpslider.GetChild("lv").text = attribute.lv+"";
            }
        }
        // The rage bar is updated only when the HP bar also exists.
        if (hpslider != null && spslider != null)
        {
            if (isQuick) {
                spslider.value = attribute.sp;
                if (attribute.sp < 100) {
                    spslider.GetController("c1").SetSelectedIndex(0);
                }
                else {
                    spslider.GetController("c1").SetSelectedIndex(1);
                }
            }
            else {
                if (spCor != null) {
                    StopCoroutine(spCor);
                }

                spCor = StartCoroutine(spAni(attribute.sp));
            }
        }
    }
    #endregion
    #region buff
    /// <summary>
    /// 刷buff显示
    /// </summary>
    public void RefreshBuff()
    {
        // Nothing is redrawn for a dead unit.
        if (attribute.hp <= 0)
        {
            return;
        }
        // Buff icons are filled from slot 0 in a fixed order (attack, defence, crit, speed), and
        // each icon's c1 state shows the kind; the slots left over are hidden afterwards.
        int index = 0;
        if (attribute.attAdd > 0 || attribute.attPer > 0)
        {
            bufflist[index].visible = true;
            bufflist[index].GetController("c1").selectedIndex = 0;
            index++;
        }
        if (attribute.defAdd > 0 || attribute.defPer > 0)
        {
            bufflist[index].visible = true;
            bufflist[index].GetController("c1").selectedIndex = 1;
            index++;
        }
        if (attribute.critalPer > 0)
        {
            bufflist[index].visible = true;
            bufflist[index].GetController("c1").selectedIndex = 2;
            index++;
        }
        if (attribute.speedPer > 0)
        {
            bufflist[index].visible = true;
            bufflist[index].GetController("c1").selectedIndex = 3;
            index++;
        }
        for (int i = index; i < bufflist.Count; i++)
        {
            bufflist[i].visible = false;
        }
    }
    #endregion
    /// <summary>
    /// 新回合改变属性
    /// </summary>
    public void NewRound()
    {
        RefreshBuff();
    }
    /// <summary>
    /// 角色移向目标点
    /// </summary>
    private bool MoveToTarget()
    {
        // Arrival is tested in 2D, so z is ignored; on arrival a running unit is switched to a
        // forced looping idle.
        if (Vector2.Distance(transform.position, targetpos) < targetdis)
        {
            if (skeleton.state.GetCurrent(0) != null && skeleton.state.GetCurrent(0).Animation.name == "run")
            {
                SetAniamtion("idle", true, true);
            }
            return true;
        }
        Vector3 dir = (targetpos - transform.position).normalized;
        // The skeleton faces the way it moves by the sign of its x scale, while the size of the
        // scale is kept.
        if (dir.x > 0)
        {
            skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x), skeleton.transform.localScale.y, 1);
        }
        else
        {
            skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x) * -1, skeleton.transform.localScale.y, 1);
        }
        // Steps of speed × Time.deltaTime; inside FixedUpdate Unity returns the fixed step here.
        transform.position += dir * speed * Time.deltaTime;
        // Not forced, so the run animation starts once and is not restarted each step.
        SetAniamtion("run", false, true);
        return false;
    }
    /// <summary>
    /// 设置角色目标的移动
    /// </summary>
    public void SetTargetPos(Vector3 pos, float dis = 0.05f)
    {
        this.targetpos = pos;
        // Clearing the flag at once keeps a waiting coroutine from reading an old true value
        // before the next FixedUpdate.
        this.ismovetoTarget = false;
        this.targetdis = dis;
    }
    /// <summary>
    /// 转身向着敌人
    /// </summary>
    private void FaceToEnemy()
    {
        // Heroes face right (positive x scale) and every other type faces left.
        if (type == RoleType.HERO)
        {
            skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x) * 1, skeleton.transform.localScale.y, 1);
        }
        else
        {
            skeleton.transform.localScale = new Vector3(Mathf.Abs(skeleton.transform.localScale.x) * -1, skeleton.transform.localScale.y, 1);
        }
    }
    #endregion
    #region 战斗逻辑
    /// <summary>
    /// 回合开始
    /// </summary>
    public virtual void StartRound()
    {
        // Clears the once-per-action rage flags before the next action.
        hitadd = false;
        hitdead = false;
        BattleManager.GetInstance().ResetHitCount();
        // With no targets the action ends at once; otherwise the HP bar is hidden for the action,
        // except when a boss makes a normal attack.
        if (targetlist.Count == 0)
        {
            BattleManager.GetInstance().AttackOver(this);  
        }
        else
        {
            if(!attribute.boss|| !this.normalattack)
            hpslider.visible = false;
        }
    }
    /// <summary>
    /// 检查护盾
    /// </summary>
    public void CheckShield()
    {
        // Example: a shield added in small round 3 is removed by a check in round 5 or later.
        if (BattleManager.GetInstance().smallround - this.shieldround >= 2 && shield != null)
        {
            Destroy(shield);
        }
    }
    /// <summary>
    /// 检查复活
    /// </summary>
    public void CheckRelive()
    {
        // The flag is used up, so a unit revives at most once for each time relive is set.
        if (this.relive)
        {
            this.relive = false;
            Relive();
        }
    }
    /// <summary>
    /// 复活
    /// </summary>
    public void Relive()
    {
        if (hpslider != null)
        {
            hpslider.visible = true;
        }
        // The revive effect is parented to the unit so it moves with it; WaitDestroy removes it
        // after 3 seconds.
        GameObject reliveFx = BattleManager.GetInstance().InitFx("relive", this.transform.position, skeleton.GetComponent<MeshRenderer>().sortingOrder + 1);
        reliveFx.transform.parent = this.transform;
        WaitDestroy w = reliveFx.AddComponent<WaitDestroy>();
        w.waittime = 3;//3s后删除复活特效
        this.attribute.relivecount += 1;
        SetAniamtion("idle", true, true);
        // A revived unit comes back at full HP, and the bar animates up to it.
        attribute.hp = attribute.maxhp;
        RefreshSlider(false);
    }
    /// <summary>
    /// 获胜
    /// </summary>
    public virtual void Win()
    {
    }
    #region 伤害/生命 加血逻辑
    /// <summary>
    /// 扣除生命
    /// </summary>
    /// <returns></returns>
    public virtual losehpReturn LoseHp(float att, bool crital, int critalDmgup, int finalDmgup, string hitfx, bool ispoison, bool nodef, bool candead)
    {
        losehpReturn l = new losehpReturn();
        // Example: att 100 against final defence 100 gives 100 × 100 / 200 = 50; a crit with 20%
        // bonus makes it 50 × 1.7 = 85, and 10% final bonus makes it 93.5.
        float dmg = att*att / (att + attribute.GetFinalDef());//攻击基础说明 攻力*攻力/攻力+防力=基础攻击HP
        if (crital)
        {
            dmg *= 1.5f + critalDmgup / 100f;
        }//原始暴击伤害为 1.5倍攻击 现在加上自身加成
        dmg += dmg * finalDmgup / 100f;//最终增伤
        // The first hit taken while hitcount is 0 gives this defender 20 rage, scaled by
        // addspspeed, even when the attacker is using a skill.
        if (hitcount == 0)
        {
            this.AddSp(20,false);
        }
        hitcount++;
        DamageType dt = DamageType.NORMAL;
        if (crital) { dt = DamageType.CRITAL; }
        // This local shadows the shield field; an existing shield effect adds a fixed 35% cut, and
        // a 50% roll adds the unit's own reduceDmgPer.
        int shield = 0;
        if (this.shield)
        {
            shield = 35;
        }//盾牌默认减伤35%
        if (UnityEngine.Random.Range(0, 100) < 50)
        {
            shield += attribute.reduceDmgPer;
        }//50%减伤触发 特性加成减伤
        if (shield > 0)
        {
            dt = DamageType.SHIELD;
            // Example: a 35% cut on 93.5 leaves 93.5 × 0.65 ≈ 60.8, shown and taken as 60.
            dmg *= (100 - shield) / 100f;
        }//减伤不为0 造成伤害显示为盾
        // Defence-free damage (poison ticks) uses the raw value and replaces all crit, bonus and
        // cut math above.
        if (nodef)
        {
            dmg = att;
            dt = DamageType.POISON;
        }//无视防御 显示为中毒的数值飘字
        // The number pops and the hit effect plays before the death check, so hits on a unit that
        // is already dead still show.
        if (this.transform != null)
        {
            BattleManager.GetInstance().InitDamge((int)dmg, this.transform.position, dt);
            if (hitfx != string.Empty)
            {
                BattleManager.GetInstance().InitFx(hitfx, this.transform.position, skeleton.GetComponent<MeshRenderer>().sortingOrder + 1);
            }
        }//显示伤害数值飘字
        if (this.attribute.hp <= 0)
        {
            l.dead = true;
            return l;
        }//已经死亡的角色 只走显示流程 不计算真实伤害
        // realdmg, used for the attacker's dps, is capped at the HP that was left, while HP itself
        // can drop below 0.
        if (this.attribute.hp - dmg < 0)
        {
            l.realdmg = this.attribute.hp;
        }//真实伤害 不超过剩余生命
        else
        {
            l.realdmg = (int)dmg;
        }
        this.attribute.hp -= (int)dmg;
        if (this.attribute.hp <= 0)
        {
            // On death the shield and poison effects are removed and the poison counter cleared,
            // and no hurt animation or bar refresh happens here.
            if (this.shield != null)
            {
                Destroy(this.shield);
            }
            if (poison != null)
            {
                Destroy(poison);
            }
            poisonround = 0;
            l.dead = true;
            return l;//死亡 返回信息 刷新血条
        }
        // Hurt plays once, and idle is queued after the full length of hurt so the unit goes back
        // to idle.
        SetAniamtion("hurt", true, false);
        AddAniamtion("idle", getAnimationLength("hurt"));
        if (ispoison)
        {
            AddPoison();
        }//中毒 加中毒
        RefreshSlider(false);
        return l;
    }
    /// <summary>
    /// 恢复生命
    /// </summary>
    /// <returns></returns>
    public losehpReturn RecoverHp(float att, bool crital, string hitfx)
    {
        losehpReturn l = new losehpReturn();
        float dmg = att;
        if (crital)
        {
            dmg *= 1.5f;
        }
        // Dead units are not healed and return a default result.
        if (this.attribute.hp <= 0)
        {
            return l;
        }
        // Healing is capped at missing HP; example: hp 900 of 1000 with att 200 heals 100, and
        // realdmg is 100 / 3 = 33.
        if (this.attribute.hp + (int)dmg > this.attribute.maxhp)
        {
            dmg = this.attribute.maxhp - this.attribute.hp;
        }
        l.realdmg = (int)dmg / 3;
        this.attribute.hp += (int)dmg;
        RefreshSlider(false);
        Vector3 pos = this.transform.position;
        // When the skeleton has child bones the heal number and effect sit at the named bone
        // instead of the unit's feet.
        if (skeleton.transform.childCount > 0)
        {
            pos = skeleton.transform.Find("SkeletonUtility-Root/root/bone").position;
        }
        // A heal capped to 0 shows no number, but the effect still plays.
        if (dmg > 0)
        {//修正 显示为0 的恢复数字
            BattleManager.GetInstance().InitRecover((int)(dmg), pos);
        }
        BattleManager.GetInstance().InitFx(hitfx, pos, skeleton.GetComponent<MeshRenderer>().sortingOrder + 1);
        return l;
    }
    /// <summary>
    /// 增加护盾
    /// </summary>
    /// <param name="fx">护盾特效</param>
    public void AddShield(string fx)
    {
        Transform trans = this.transform;
        // The effect attaches to the named bone when the skeleton has children, so it follows the
        // body as it moves.
        if (skeleton.transform.childCount > 0)
        {
            trans = skeleton.transform.Find("SkeletonUtility-Root/root/bone");
        }
        // A new shield replaces the old one and restarts its two-round life.
        if (shield)
        {
            Destroy(shield);
        }//已经有护盾
        GameObject f=null;
        // A unit with its own child named "shield" clones that object and keeps its local offset;
        // others spawn the named effect 0.25 above the anchor.
        if (this.transform.Find("shield"))
        {
            f=BattleManager.GetInstance().InitFx(this.transform.Find("shield").gameObject, trans.position, 0);
            f.gameObject.SetActive(true);
            f.transform.parent = trans;
            f.transform.localPosition = this.transform.Find("shield").localPosition;
        }
        else
        {
            f = BattleManager.GetInstance().InitFx(fx, trans.position, 0);
            f.transform.parent = trans;
            f.transform.localPosition = Vector3.up * 0.25f;
        }
        shield = f.GetComponent<ParticleSystem>();
        // CheckShield compares against this round number.
        shieldround = BattleManager.GetInstance().smallround;
    }
    /// <summary>
    /// 增加中毒
    /// </summary>
    public void AddPoison()
    {
        Transform trans = this.transform;
        if (skeleton.transform.childCount > 0)
        {
            trans = skeleton.transform.Find("SkeletonUtility-Root/root/bone");
            // Falls back to the root when the bone path is not found.
            if (trans == null)
            {
                trans = this.transform;
            }
        }//中毒特效根据特效挂点
        // Each new poison resets the counter to 2, and the effect is created only if none exists,
        // so poison renews its length and does not stack.
        poisonround = 2;
        if (!poison)
        {
            GameObject f = BattleManager.GetInstance().InitFx("poison", trans.position, 0);
            f.transform.parent = trans;
            poison = f.GetComponent<ParticleSystem>();
        }
    }
    #endregion
    #region 攻击逻辑
    /// <summary>
    /// 攻击协程逻辑 共用
    /// </summary>
    /// <param name="attackact">具体攻击方式</param>
    /// <param name="standpostype"></param>
    /// <returns></returns>
    public IEnumerator attackLogic(Action attackact, StandPosType standpostype)
    {
        // Waits out skill pauses and any talk bubble, walks to the attack spot set by
        // standpostype, runs attackact, waits for all effects and a return to idle, walks home,
        // then either starts one extra action or reports the end to BattleManager.
        actionOver = false;
        // The rage before the action, used later to see whether this action filled the bar.
        int oldsp = this.attribute.sp;
        if (currentskill.standpostype != StandPosType.TARGET && currentskill.attacktype != AttackType.CUSTOM)
        {
            // While the unit acts away from a locked target (except custom skills), order 500
            // draws it above everyone and stops FixedUpdate from changing it; it is set back to 0
            // after the attack.
            skeleton.GetComponent<MeshRenderer>().sortingOrder = 500;
        }//不是锁定目标的攻击 在角色技能攻击时上层显示
        if (!normalattack)
        {
            yield return new WaitForSeconds(1.5f);
        }//非普攻 等待1.5s
        // Waits while a talk bubble is shown.
        while (talkCom != null&&talkCom.displayObject.gameObject!=null)
        {
            yield return new WaitForFixedUpdate();
        }//等对话说完
        if (standpostype == StandPosType.TARGET)
        {
            Vector3 dir = Vector3.zero;
            // With several targets the unit goes to the first target's x on the fixed line y =
            // −1.6.
            if (targetlist.Count > 1)
            {
                dir = new Vector3(targetlist[0].transform.position.x, -1.6f);
            }
            else
            {
                dir = targetlist[0].transform.position;
                // For one target, the row difference picks a lower offset (0 → 0.2, 1 → 0.8, 2 →
                // 0.4); any other difference uses no offset.
                switch (targetlist[0].positionR - this.positionR)
                {
                    case 0:
                        dir = dir + Vector3.down * 0.2f;
                        break;
                    case 1:
                        dir = dir + Vector3.down * 0.8f;
                        break;
                    case 2:
                        dir = dir + Vector3.down * 0.4f;
                        break;
                    default:
                        break;
                }
            }
            // Stops at 1.0 plus both units' sizes, so larger bodies do not overlap.
            SetTargetPos(dir, 1.0f + this.sizeOffset + targetlist[0].sizeOffset);
        }//攻击目标 目标大于1个时 x为第一个目标的x y为定值
        else if (standpostype == StandPosType.DONTMOVE)
        {
        }//不移动
        else if (standpostype == StandPosType.CENTER)
        {
            if (currentskill.targettype == TargetType.ROWALL)
            {
                // Row-wide attacks stand at y = 0, −1 or −2 by the first target's row.
                switch (targetlist[0].positionR)
                {
                    case BattleRow.FIRST:
                        SetTargetPos(Vector3.zero, 0.5f);
                        break;
                    case BattleRow.SECOND:
                        SetTargetPos(Vector3.zero + Vector3.down, 0.5f);
                        break;
                    case BattleRow.THIRD:
                        SetTargetPos(Vector3.zero + Vector3.down * 2, 0.5f);
                        break;
                }
            }//整行攻击 根据目标所在行决定站位
            else
            {
                SetTargetPos(Vector3.zero + Vector3.down, 0.5f);
            }
        }//中央公用的站位 点为( 0 -1 )
        else if (standpostype == StandPosType.CENTERLEFT)
        {
            // Shifts 2 units against the skeleton's facing, so the offset's side flips with the
            // sign of the x scale.
            SetTargetPos(Vector3.zero + Vector3.down*1 + Vector3.right * -2*skeleton.transform.localScale.x, 0.5f);
        }//中央偏左的站位
        while (true)
        {
            if (ismovetoTarget)
            {
                break;
            }
            yield return new WaitForFixedUpdate();
        }//等待移动完毕 移动完毕 ismovetoTarget 为 true
        FaceToEnemy();
        attackact();
        // Effects are dropped from the front of the list once destroyed; Unity's null check treats
        // a destroyed object as null, so the wait ends after every effect is gone and the
        // animation is back to idle.
        while (attackFxlist.Count > 0 || skeleton.AnimationName != "idle")
        {
            if (attackFxlist.Count > 0 && attackFxlist[0] == null)
            {
                attackFxlist.RemoveAt(0);
            }
            yield return new WaitForSeconds(0.1f);
        }
        // Dead targets that are set to revive get the chance right after the attack and before the
        // attacker walks away.
        BattleManager.GetInstance().CheckAllRelive(targetlist);//对于每一个受击目标检查可复活
        this.skeleton.GetComponent<MeshRenderer>().sortingOrder = 0;
        // The walk home uses the default 0.05 arrival radius.
        SetTargetPos(this.standpos);
        while (true)
        {
            if (ismovetoTarget)
            {
                break;
            }
            yield return new WaitForFixedUpdate();
        }
        FaceToEnemy();
        // True when this action lifted rage from below 100 to 100 or more; such an action never
        // grants an extra action.
        bool roundfullsp = oldsp < 100 && !(this.attribute.sp < 100);
        // An extra action needs: no rage fill, no earlier extra action, BattleManager's CheckAgain
        // to allow it, and a roll below againPer.
        if (!roundfullsp && this.againcount == 0 && BattleManager.GetInstance().CheckAgain() && UnityEngine.Random.Range(0, 100) < this.attribute.againPer)
        {
            this.againcount += 1;
            FairyGUI.GComponent buff= BattleManager.GetInstance().InitBuffAdd(this);
            buff.GetController("c1").selectedIndex = 2;
            buff.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint((this.transform.position + Vector3.up * 0.5f));
            BattleManager.GetInstance().AgainOver();
            // StartRound clears the hit flags again and ends the action at once if targetlist is
            // empty.
            StartRound();
        }//有再次攻击几率
        else
        {
            // Normal end: the bar comes back, BattleManager is told, and the bar is refreshed with
            // all rage changes.
            hpslider.visible = true;
            BattleManager.GetInstance().AttackOver(this);
            actionOver = true;
            RefreshSlider(false);
        }
    }
    /// <summary>
    /// 技能特效移动逻辑 共用
    /// </summary>
    /// <param name="init">技能特效prefab</param>
    /// <param name="target">攻击目标</param>
    /// <param name="attackact">具体攻击方式</param>
    /// <returns></returns>
    public IEnumerator attfxLogic(FlyItem init, Role target, Action<Role> attackact)
    {
        // Turns the effect so its up axis points at the target.
        init.transform.rotation = Quaternion.LookRotation(init.transform.forward, (target.transform.position - init.transform.position).normalized);
        while (true)
        {
            // The aim point is half a unit above the target's feet, and the hit counts within 0.5
            // plus the target's size.
            float distence = Vector2.Distance(init.transform.position, target.transform.position + Vector3.up * 0.5f);
            if (distence <= 0.5f + target.sizeOffset)
            {
                break;
            }
            Vector3 dir = ((target.transform.position + Vector3.up * 0.5f) - init.transform.position).normalized;
            init.transform.position += dir * Time.deltaTime * init.speed;
            // The same depth formula as the body, plus 5, so a flying effect draws over the units
            // it passes.
            int order = (int)(Mathf.Abs(init.transform.position.y - 3.2f) * 10) + 5;
            if (init.GetComponent<ParticleSystem>())
            {
                ParticleSystem a = init.GetComponent<ParticleSystem>();
                a.GetComponent<Renderer>().sortingOrder = order;
                ParticleSystem[] ps = init.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem p in ps)
                {
                    p.GetComponent<Renderer>().sortingOrder = order;
                }
            }
            else if (init.GetComponentInChildren<SpriteRenderer>())
            {
                init.GetComponentInChildren<SpriteRenderer>().sortingOrder = order;
            }
            else
            {
                MeshRenderer b = init.GetComponentInChildren<MeshRenderer>();
                b.sortingOrder = order;
            }//根据飞行特效是3d 还是粒子 还是序列帧 改特效渲染层级 否则会出现被压住
            yield return new WaitForFixedUpdate();
        }//飞行特效移动到目标位置
        // Damage is applied on arrival; the effect is hidden and destroyed one second later, then
        // taken from attackFxlist, so attackLogic keeps waiting until then.
        attackact(target);
        init.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        Destroy(init.gameObject);
        attackFxlist.Remove(init.gameObject);
    }
    /// <summary>
    /// 中毒扣除生命值
    /// </summary>
    /// <returns></returns>
    public IEnumerator BePoisoned()
    {
        AudioManager.GetInstance().PlaySound("poison");
        // Poison takes 10% of max HP ignoring defence; example: max HP 1000 loses exactly 100,
        // shown with the poison style.
        if (LoseHp(attribute.maxhp * 0.1f, false, 0, 0, string.Empty, false, true, true).dead)
        {//掉血10%
            // On death the turn is handed back at once with no attacker.
            BattleManager.GetInstance().AttackOver(null);
            yield return null;
        }
        else
        {
            // A surviving unit may revive, then after a pause starts its own action.
            yield return new WaitForSeconds(0.5f);
            CheckRelive();//检查复活
            yield return new WaitForSeconds(1);
            StartRound();
        }
    }
    /// <summary>
    /// 增加怒气值
    /// </summary>
    /// <param name="value"></param>
    private void AddSp(int value,bool attacker=true)
    {
        // Rage gained from attacking counts only on normal attacks; rage from being hit (attacker
        // = false) always counts. Example: 20 × addspspeed 1.5 = 30, cut to an int.
        if (normalattack||!attacker)
        {
            attribute.sp += (int)(value * attribute.addspspeed);
            RefreshSlider(false);
        }
    }
    #region  攻击
    /// <summary>
    /// 攻击
    /// </summary>
    public void Attack()
    {
        // A sound name of "0" means no sound.
        if (currentskill.sound != "0")
        {
            AudioManager.GetInstance().PlaySound(currentskill.sound);
        }
        // Non-attack skills are sent to BuffSkill and deal no damage here.
        if (currentskill.skilltype != SkillType.ATTACK)
        {
            BuffSkill();
            return;
        }
        float att = this.attribute.GetFinalAtt();
        // Example: final attack 200 with attackpercent 120, on a skill with skillUpPer 30, gives
        // 200 × 150 / 100 = 300.
        att = att * (currentskill.attackpercent + (normalattack ? 0 : attribute.skillUpPer)) / 100;
        // Crit chance in percent, checked against Random.Range(0, 100), which gives 0–99, so 100
        // or more always crits and 0 never does.
        int crital = currentskill.crital + attribute.critalPer;//当前暴击率
        bool ispoison = false;
        if (normalattack)
        {
            // Only normal attacks can roll poison; poison skills always poison.
            ispoison = UnityEngine.Random.Range(0, 100) < attribute.poisonPer;
        }//中毒几率
        if (!ispoison && currentskill.attacktype == AttackType.POISON)
        {
            ispoison = true;
        }//如果中毒技能 bool为真
        losehpReturn lhr = new losehpReturn();
        switch (currentskill.attacktype)
        {
            case AttackType.NORMAL:
                // Each target takes one hit; the first hit of the action and the first kill each
                // give 20 rage, and realdmg adds to dps.
                for (int i = 0; i < targetlist.Count; i++)
                {
                    lhr=targetlist[i].LoseHp(att, UnityEngine.Random.Range(0, 100) < crital, attribute.critalDmgPer, attribute.finalDmgPer, this.currentskill.hitfx, ispoison,false,currentskillCanDead);
                    if (!hitadd)
                    {
                        hitadd = true;
                        this.AddSp(20,true);
                    }
                    if (!hitdead&&lhr.dead)
                    {
                        hitdead=true;
                        this.AddSp(20,true);
                    }
                    attribute.dps += lhr.realdmg;
                   
                }
                break;//普通攻击 造成一次伤害
            case AttackType.POISON:
                for (int i = 0; i < targetlist.Count; i++)
                {
                    lhr=targetlist[i].LoseHp(att, UnityEngine.Random.Range(0, 100) < crital, attribute.critalDmgPer, attribute.finalDmgPer, this.currentskill.hitfx, ispoison, false, currentskillCanDead);
                    if (!hitadd)
                    {
                        hitadd = true;
                        this.AddSp(20, true);
                    }
                    if (!hitdead&&lhr.dead)
                    {
                        hitdead=true;
                        this.AddSp(20, true);
                    }
                    attribute.dps += lhr.realdmg;
                    // Only the first target is hit; it is taken out of targetlist and the loop
                    // stops.
                    targetlist.RemoveAt(i);
                    break;//中毒攻击 只攻击第一个目标
                }
                break;
            case AttackType.ITEM:
                for (int i = 0; i < targetlist.Count; i++)
                {
                    // One flying effect per target, spawned at (0.7, 0.5) from the unit; the
                    // lambda deals damage on arrival and reads att, crital and ispoison as
                    // captured here.
                    GameObject f = BattleManager.GetInstance().InitFx(this.currentskill.attfx, this.transform.position + new Vector3(0.7f, 0.5f), 0);//初始化飞行特效
                    FlyItem fi = f.GetComponent<FlyItem>();
                    StartCoroutine(attfxLogic(fi, targetlist[i], (Role r) =>
                    {
                        lhr=r.LoseHp(att, UnityEngine.Random.Range(0, 100) < crital, attribute.critalDmgPer, attribute.finalDmgPer, this.currentskill.hitfx, ispoison, false, currentskillCanDead);
                        if (!hitdead&&lhr.dead&&this.normalattack)
                        {
                            hitdead=true;
                            this.AddSp(20, true);
                        }
                        if (!hitadd)
                        {
                            hitadd = true;
                            this.AddSp(20, true);
                        }
                        attribute.dps += lhr.realdmg;
                    }));
                    attackFxlist.Add(f);
                }
                break;//攻击特效攻击
            case AttackType.CUSTOM:
                // Loads a prefab from Resources at "hylm/fx/" plus attfx and hands all hit data to
                // its CustomSkill component; the target list is shared with it, not copied.
                GameObject o = GameObject.Instantiate(Resources.Load("hylm/fx/" + currentskill.attfx) as GameObject);
                CustomSkill c = o.GetComponent<CustomSkill>();
                c.attacker = this;
                c.targetlist = this.targetlist;
                c.att = (int)att;
                c.crital = crital;
                c.ispoison = ispoison;
                c.critaldmgper = attribute.critalDmgPer;
                c.finaldmgper = attribute.finalDmgPer;
                c.type = this.type;
                c.hitfix = currentskill.hitfx;
                // Added to attackFxlist so attackLogic waits until the custom object is destroyed.
                attackFxlist.Add(o);
                break;//自定义攻击
            case AttackType.RECOVER:
                for (int i = 0; i < targetlist.Count; i++)
                {
                    // Heals with att, and a third of the real heal is added to dps.
                    lhr=targetlist[i].RecoverHp(att, UnityEngine.Random.Range(0, 100) < crital, this.currentskill.hitfx);
                    attribute.dps += lhr.realdmg;
                }
                break;//恢复生命
            case AttackType.SHIELD:
                for (int i = 0; i < targetlist.Count; i++)
                {
                    targetlist[i].AddShield(this.currentskill.hitfx);
                }
                break;//增加护盾
        }
    }
    #endregion
    #region 增益技能
    /// <summary>
    /// 增益技能
    /// </summary>
    private void BuffSkill()
    {
        switch (currentskill.skilltype)
        {
            case SkillType.RoundStartAttUp:
                for (int i = 0; i < targetlist.Count; i++)
                {
                    // Example: base att 500 with attackpercent 20 adds 100 to attAdd; the popup's
                    // c1 state 0 matches the attack slot in RefreshBuff.
                    targetlist[i].attribute.attAdd += (int)(targetlist[i].attribute.att * this.currentskill.attackpercent * 0.01f);
                    FairyGUI.GComponent buff = BattleManager.GetInstance().InitBuffAdd(targetlist[i]);
                    buff.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint((targetlist[i].transform.position + Vector3.up * 0.5f));
                    buff.GetController("c1").selectedIndex = 0;
                    targetlist[i].RefreshBuff();
                }//攻击加成 targetlist里装着要加属性的目标
                break;
            case SkillType.RoundStartDefUp:
                for (int i = 0; i < targetlist.Count; i++)
                {
                    targetlist[i].attribute.defAdd += (int)(targetlist[i].attribute.def * this.currentskill.attackpercent * 0.01f);
                    FairyGUI.GComponent buff = BattleManager.GetInstance().InitBuffAdd(targetlist[i]);
                    buff.displayObject.gameObject.transform.position = UIControlG.GetInstance().WorldToUIPoint((targetlist[i].transform.position + Vector3.up * 0.5f));
                    buff.GetController("c1").selectedIndex = 1;
                    targetlist[i].RefreshBuff();
                }//防御加成 targetlist里装着要加属性的目标
                break;
            case SkillType.RoundStartRecoverHp:
                for (int i = 0; i < targetlist.Count; i++)
                {
                    // Heals a share of each target's own max HP; example: max HP 2000 at 10% asks
                    // for 200 before the cap.
                    losehpReturn lhr = targetlist[i].RecoverHp(targetlist[i].attribute.maxhp * this.currentskill.attackpercent * 0.01f, false, currentskill.hitfx);
                    targetlist[i].RefreshBuff();
                    this.attribute.dps += lhr.realdmg;
                }//按最大生命百分比恢复生命
                break;
        }
    }
    /// <summary>
    /// 可能出现攻击动画未播放完毕的bug
    /// </summary>
    /// <returns></returns>
    public IEnumerator waitActionOver()
    {
        // Polls every 0.1 s until the idle animation plays, then marks the action as over.
        while (this.skeleton.AnimationName != "idle")
        {
            attackFxlist.Remove(null);
            yield return new WaitForSeconds(0.1f);
        }
        actionOver = true;
    }
    #endregion
    /// <summary>
    /// 按列攻击
    /// </summary>
    /// <param name="colum">攻击的列</param>
    public void Attack(BattleColumn colum)
    {
        if (currentskill.sound != "0")
        {
            AudioManager.GetInstance().PlaySound(currentskill.sound);
        }
        float att = this.attribute.GetFinalAtt();
        att = att * (currentskill.attackpercent + (normalattack ? 0 : attribute.skillUpPer)) / 100;
        int crital = currentskill.crital + attribute.critalPer;
        bool ispoison = false;
        if (normalattack)
        {
            ispoison = UnityEngine.Random.Range(0, 100) < attribute.poisonPer;
        }
        if(!ispoison && currentskill.attacktype == AttackType.POISON)
        {
            ispoison = true;
        }
        // Same math as the NORMAL case, but only targets in the given column are hit.
        for(int i=0;i< targetlist.Count; i++)
        {
            if (targetlist[i].positionC == colum)
            {
                losehpReturn lhr=targetlist[i].LoseHp(att, UnityEngine.Random.Range(0, 100) < crital, attribute.critalDmgPer, attribute.finalDmgPer, currentskill.hitfx, ispoison,false,currentskillCanDead);
                if (!hitadd)
                {
                    hitadd = true;
                    this.AddSp(20,true);
                }
                if (!hitdead&&lhr.dead)
                {
                    hitdead=true;
                    this.AddSp(20,true);
                }
                attribute.dps += lhr.realdmg;
            }
        }
    }
    #endregion
    #endregion
    #region 接口 写不清shader
    /// <summary>
    /// 改变角色材质球颜色
    /// </summary>
    /// <param name="c"></param>
    public void changeMatColor(Color c)
    {
        // Dead units keep their colour.
        if (attribute.hp <= 0)
        {
            return;
        }
        if (mpb != null)
        {
            // Any colour but pure white also hides the bars, and white shows them again.
            mpb.SetColor("_Color", c);
            skeleton.GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
            if (c == Color.white)
            {
                this.hpslider.visible = true;
                if (spslider != null)
                {
                    spslider.visible = true;
                }
            }
            else
            {
                this.hpslider.visible = false;
                if (spslider != null)
                {
                    spslider.visible = false;
                }
            }
        }
    }
    /// <summary>
    /// 获取动画时长
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public float getAnimationLength(string n)
    {
        // Throws if the skeleton data has no animation with that name.
        Spine.Animation a = skeleton.skeleton.data.FindAnimation(n);
        return a.Duration;
    }
    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="n"></param>
    public void SetAniamtion(string n, bool r, bool l)
    {
        // A paused skeleton is resumed so that new animations play.
        if (skeleton.timeScale == 0)
        {
            skeleton.timeScale = 1;
        }
        // r forces a restart; if not forced, it switches only when track 0 plays a different
        // animation, so with an empty track nothing is set.
        if ((skeleton.state.GetCurrent(0) != null && skeleton.state.GetCurrent(0).animation.Name != n) || r)
        {
            skeleton.state.SetAnimation(0, n, l);
        }
    }
    /// <summary>
    /// 增加动画
    /// </summary>
    /// <param name="n"></param>
    public void AddAniamtion(string n, float time)
    {
        // Queues a looping animation on track 0 after the given delay.
        skeleton.state.AddAnimation(0, n, true, time);
    }
    #endregion
    /// <summary>
    /// 自定义释放动作
    /// </summary>
    public void Dispose()
    {//其余特效已经被清理 只有特殊特效 和 立绘计算
        if (hpslider != null)
        {
            // The bar coroutines are stopped only on this branch, together with disposing the HP
            // bar.
            hpslider.Dispose();
            if (hpCor != null)
            {
                StopCoroutine(hpCor);
            }
            if (spCor != null)
            {
                StopCoroutine(spCor);
            }
        }
        if (talkCom != null)
        {
            talkCom.Dispose();
        }
        // Destroys any effects still listed before the unit's own GameObject goes.
        for (int i = 0; i < attackFxlist.Count; i++)
        {
            Destroy(attackFxlist[i].gameObject);
        }
        Destroy(this.gameObject);
    }
}
