/*
 * Shows a skill-announcement banner for a hero or monster cast. Refresh fills in the icon and
 * name, shows the matching group, attaches a particle effect and plays a transition, and the end
 * of that transition hides the panel again. Init must run first: it hides the panel and hooks
 * Update, which keeps both transitions in step with Time.timeScale.
 */
using UnityEngine;
using FairyGUI;

public class UseSkillPanel : GPanelBase {
    public override void Init(GComponent c ) {
		base.Init (c);
        gcom.visible = false;
        MonoComponent cc = transform.gameObject.AddComponent<MonoComponent>();
        cc.OnUpdate = Update;
        gcom.sortingOrder = 497;
    }

    private void Update()
    {
        // Ties the transitions to game speed, so slowing time through timeScale also slows the
        // banner, and a timeScale of 0 freezes it.
        gcom.GetTransition("t0").timeScale = Time.timeScale;
        gcom.GetTransition("t1").timeScale = Time.timeScale;
    }

    public void Refresh(string icon,bool ishero,string skillname )
    {
        if(gcom != null)
        {
            if(transform != null)
            {
                GLoader hero = gcom.GetChild("hero").asLoader;
                GLoader monster = gcom.GetChild("monster").asLoader;
                if (ishero)
                {
                    hero.icon = "ui://Lib/" + icon;
                    gcom.GetTransition("t0").Play(PlayOver);
                    gcom.GetChild("group2").visible = false;
                    gcom.GetChild("group1").visible = true;
                    gcom.GetChild("name1").text = skillname;
                    GGraph fx = gcom.GetChild("fx").asGraph;
                    GameObject go = Instantiate(Resources.Load("hylm/fx/useskill")) as GameObject;
                    GoWrapper wrap = new GoWrapper(go);
                    fx.SetNativeObject(wrap);
                }else
                {
                    monster.icon = "ui://Lib/" + icon;
                    gcom.GetTransition("t1").Play(PlayOver);
                    gcom.GetChild("group2").visible = true;
                    gcom.GetChild("group1").visible = false;
                    gcom.GetChild("name2").text = skillname;
                    GGraph fx = gcom.GetChild("fx").asGraph;
                    GameObject go = Instantiate(Resources.Load("hylm/fx/useskill2")) as GameObject;
                    GoWrapper wrap = new GoWrapper(go);
                    fx.SetNativeObject(wrap);
                    // Only the monster effect is moved; the hero effect keeps its default place.
                    wrap.SetPosition(1100.0f, 317.0f, 0.0f);
                }
                gcom.visible = true;
            }
        }
    }

    void PlayOver()
    {
        gcom.visible = false;
    }
}
