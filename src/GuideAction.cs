using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The opening guide battle (guide[0] == 0): a scripted fight in the battle scene between the
/// leader with two heroes and the dragon, told through GuidePlayer bubbles and the words of
/// GuideBattlePanel, each line waiting for OK. Once the opening talk is over the player may hold
/// Back to skip (GuideBattlePanel). Either way guide[0] becomes 1 and CheckGuide goes on.
/// </summary>
public class GuideAction
{
    private static GuideAction _instance;

    private MonoComponent mono;
    private GameObject background;
    private List<GuidePlayer> players = new List<GuidePlayer>();
    private bool running;

    public static GuideAction GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuideAction();
        }
        return _instance;
    }

    public void StartGuide()
    {
        BattleManager bm = BattleManager.GetInstance();
        bm.battletype = BattleType.GUIDE;
        bm.currentlevel = GameManager.GetInstance().localdata.GetLevelInfo(0);
        bm.battleover = false;
        LoadingPanel.GetInstance().LoadScene(BattleManager.SceneName, OnSceneLoaded);
    }

    private void OnSceneLoaded()
    {
        if (mono == null)
        {
            GameObject go = new GameObject("GuideAction");
            mono = go.AddComponent<MonoComponent>();
            mono.OnUpdate = Update;
        }
        BattleManager bm = BattleManager.GetInstance();
        background = Instantiate(Resources.Load("hylm/scene/scene01")) as GameObject;
        // Type 0 the leader, 1 a hero, 2 the enemy; positions are the battle's stand places.
        players.Add(CreatePlayer("hylm/leader", bm.heroposlist[1], 0));
        players.Add(CreatePlayer("hylm/hero01", bm.heroposlist[0], 1));
        players.Add(CreatePlayer("hylm/hero02", bm.heroposlist[2], 1));
        GuidePlayer dragon = CreatePlayer("hylm/monster06", bm.monsterposlist[4], 2);
        dragon.TurnLeft();
        players.Add(dragon);

        GuideBattlePanel.GetInstance().dialogOver = false;
        GuideBattlePanel.GetInstance().Refresh(0);
        AudioManager.GetInstance().ChangeBGM("10_dungeon_bgm_loop");
        running = true;
        mono.StartCoroutine(Play());
    }

    private GuidePlayer CreatePlayer(string path, Vector3 pos, int type)
    {
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        go.SetActive(true);
        go.transform.position = pos;
        GuidePlayer p = go.AddComponent<GuidePlayer>();
        p.Init(go.transform, type);
        p.PlayIdle();
        return p;
    }

    private IEnumerator Play()
    {
        GuidePlayer leader = players[0];
        GuidePlayer hero1 = players[1];
        GuidePlayer hero2 = players[2];
        GuidePlayer dragon = players[3];

        leader.PlayWalk();
        hero1.PlayWalk();
        hero2.PlayWalk();
        yield return new WaitForSeconds(1f);
        leader.PlayIdle();
        hero1.PlayIdle();
        hero2.PlayIdle();
        yield return Say(leader, "这里就是巨龙的巢穴，大家小心！");
        dragon.Surprise(1f);
        yield return Say(dragon, "渺小的人类……");

        // The talk is over: from here Back may be held to skip, after a moment.
        GuideBattlePanel.GetInstance().dialogOver = true;
        GuideBattlePanel.GetInstance().visclosebtn();

        yield return Say(hero1, "跟我上！");
        hero1.PlayAttack1();
        hero2.PlayAttack1();
        yield return new WaitForSeconds(1f);
        hero1.PlayIdle();
        hero2.PlayIdle();

        dragon.PlayAttack2();
        yield return new WaitForSeconds(0.6f);
        hero1.Surprise(1f);
        hero2.Surprise(1f);
        yield return new WaitForSeconds(0.6f);
        dragon.PlayIdle();
        yield return Say(hero2, "好强……顶不住了！");

        yield return Say(leader, "看我的！");
        GuideBattlePanel.GetInstance().skillpanel.Refresh("hero01", true, "圣光斩");
        leader.PlayAttack2();
        yield return new WaitForSeconds(1.2f);
        leader.PlayIdle();
        dragon.Play("hurt");
        yield return Say(dragon, "可恶……我还会回来的！");
        dragon.PlayWalk();
        dragon.TurnRight();
        dragon.StartDispose(1f);
        players.Remove(dragon);
        yield return new WaitForSeconds(1f);

        yield return Say(leader, "巨龙逃走了。我们得召集更多的伙伴！");
        End();
    }

    /// <summary>
    /// A line in the speaker's bubble and the panel's words; waits for OK.
    /// </summary>
    private IEnumerator Say(GuidePlayer p, string words)
    {
        bool ok = false;
        p.Talk(words);
        GuideBattlePanel.GetInstance().wordsText.text = words;
        GuideBattlePanel.GetInstance().showOkBtn(() => { ok = true; });
        while (!ok)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The guide is done: guide[0] = 1, the battle scene goes and CheckGuide opens Guide01.
    /// </summary>
    private void End()
    {
        GameManager.GetInstance().savedata.SetGuide(1, 0, 0, 0);
        Clear();
        BattleManager.GetInstance().EndBattle();
        BattleManager.GetInstance().SheepUnloadScene();
    }

    private void Update()
    {
        // Skipped with Back: the panel is gone, so the script stops.
        if (running && GuideBattlePanel.GetInstance().transform == null)
        {
            Clear();
        }
    }

    private void Clear()
    {
        running = false;
        mono.StopAllCoroutines();
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i] != null)
            {
                players[i].Dispose();
            }
        }
        players.Clear();
        if (background != null)
        {
            Destroy(background);
            background = null;
        }
    }
}
