/*
 * Runs the nickname panel that opens from the main menu. Show builds the panel on first use. Init
 * wires up the buttons and TV-style navigation and loads the name tables from the bundled SQLite
 * file. RandName fills the input with a random two-part name, and Ok checks the name and saves it.
 * Hiding the panel disposes it and clears the lists, so the next Show loads the data again. While
 * the panel is open, an OnGUI hook listens for a key sequence that skips the guide.
 */
using System.Collections.Generic;
using System.IO;
using FairyGUI;
using UnityEngine;
/// <summary>
/// 主菜单-昵称面板类
/// </summary>
public class NamePanel : GPanelBase
{
    /// <summary>
    /// Callback run after a name is accepted. Init resets it to null, so callers must set it after
    /// the panel has been built.
    /// </summary>
    public System.Action overAct;
    private GObject SureBtn;
    private GObject RandomBtn;
    private GObject InputText;

    /// <summary>
    /// Single shared instance, created lazily by GetInstance.
    /// </summary>
    private static NamePanel _instance;

    string filename = "hylmdata.db";
    /// <summary>
    /// First-part and second-part name pieces, filled by LoadName after filtering against
    /// wrongnamelist.
    /// </summary>
    List<string> name01list = new List<string>();
    List<string> name02list = new List<string>();
    /// <summary>
    /// Blocked substrings read from the WrongName table. IsNameOK rejects any name that contains
    /// one of them.
    /// </summary>
    List<string> wrongnamelist = new List<string>();

    /// <summary>
    /// Cleared on the first RandName call and not read anywhere else.
    /// </summary>
    bool firstRandom = true;

    /// <summary>
    /// Keys pressed so far, compared position by position against keycodeArr.
    /// </summary>
    List<KeyCode> keydownlist = new List<KeyCode>();
    /// <summary>
    /// The sequence that skips the guide: four Up, then four Down, then four Right, twelve keys in
    /// all.
    /// </summary>
    KeyCode[] keycodeArr = new KeyCode[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow,  
    KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow,    
    KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow,
    };

    /// <summary>
    /// 获取实例
    /// </summary>
    public static NamePanel GetInstance()
    {
        if (_instance == null)
            _instance = new NamePanel();
        return _instance;
    }

    /// <summary>
    /// 初始化面板
    /// </summary>
    public override void Init(GComponent c)
    {
        base.Init(c);

        ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();

        // The input box is a component whose child "title" is the text field itself.
        SureBtn = this.gcom.GetChild("SureBtn");
        RandomBtn = this.gcom.GetChild("RandomBtn");
        InputText = ((GComponent)this.gcom.GetChild("input")).GetChild("title");

        SureBtn.onClick.Add(this.Ok);
        RandomBtn.onClick.Add(RandName);

        List<TVBtnG> btnlist = new List<TVBtnG>();

        InputText.onClick.Add(InputBtn);

        // The input, random and confirm buttons are registered in that order, so the navigation
        // table lists them in the same order.
        var g = UIManager.GetInstance().AddTvBtnG(this.gcom.GetChild("input"));
        g.btntype = TVBtnG.btnType.INPUT;
        GTextInput _num = InputText.asTextInput;
        _num.onFocusOut.Add(OnFocusOut);
        _num.onFocusIn.Add(RefreshColor);

        btnlist.Add(g);
        btnlist.Add(UIManager.GetInstance().AddTvBtnG(RandomBtn));
        btnlist.Add(UIManager.GetInstance().AddTvBtnG(SureBtn));
        RandomBtn.displayObject.gameObject.GetComponent<TVBtnG>().AppointDownBtn = 3;
        control.isGetOldBut = false;
        control.refreshButtonsTable(btnlist, btnlist.Count, 2, 0, 1);

        // The lists are empty on first open and again after Dispose, so the tables are reloaded
        // every time the panel is rebuilt.
        if (name01list.Count == 0)
            LoadName();

        MonoComponent m = this.transform.gameObject.AddComponent<MonoComponent>();
        // Update is attached to the OnGUI callback because Event.current, which it reads, is only
        // set while OnGUI runs.
        m.OnGUIAct = Update;
        overAct = null;
    }
    void Update()
    {
        //方便调试，直接通关
        if (Input.anyKeyDown)
        {
            Event e = Event.current;
            if (e.isKey)
            {
                keydownlist.Add(e.keyCode);
                bool allmatch = true;
                // Each key is compared as it arrives. For example, Up Up Down fails at index 2 and
                // clears the list, and that Down is dropped with it. A list shorter than twelve
                // keys is kept but does not match yet.
                for (int i = 0; i < keycodeArr.Length; i++)
                {
                    if (i < keydownlist.Count)
                    {
                        if (keycodeArr[i] != keydownlist[i])
                        {
                            allmatch = false;
                            keydownlist.Clear();
                            break;
                        }
                    }
                    else
                        allmatch = false;
                }
                if (allmatch)
                {
                    // After a full match the list is cleared so the sequence can be entered again.
                    // Guide progress is set to 100 in all four slots and the main menu unlock
                    // state is refreshed.
                    keydownlist.Clear();
                    GameManager.GetInstance().savedata.SetGuide(100, 100, 100, 100);
                    MainMenu.GetInstance().SetUnlockProcess();
                    UIManager.GetInstance().Notice("引导已被跳过");
                }

            }
        }
    }

    void RefreshColor()
    {
        // Channels are divided by 255 because Color takes values from 0 to 1. This is the normal
        // text colour while the field has focus.
        InputText.asTextInput.color = new Color(255 / 255f, 236 / 255f, 171 / 255f);
    }
    void RefreshGreyColor()
    {
        // Grey is shown only when the field was left empty.
        if (InputText.text.Equals(string.Empty))
        {
            InputText.asTextInput.color = new Color(152 / 255f, 152 / 255f, 152 / 255f);
        }
    }
    void InputBtn()
    {
        InputText.asTextInput.RequestFocus();
    }

    void OnFocusOut()
    {
        Debug.Log("输入文字为：" + InputText.text);
        RefreshGreyColor();
    }

    /// <summary>
    /// 加载名字数据库
    /// </summary>
    void LoadName()
    {
        //加载数据库
        SQLiteDB db = new SQLiteDB();
        string path = string.Empty;

        // The file is read through WWW because streaming assets may sit inside a packed archive on
        // some platforms. The empty loop blocks until the whole download is done.
        path = Path.Combine(Application.streamingAssetsPath, filename);
        WWW www = new WWW(path);

        while (!www.isDone)
        { }

        // Zero bytes means the file was not found or could not be read. In that case the lists
        // stay empty, and the RandName call below expects both lists to be non-empty.
        if (www.bytes.Length > 0)
        {
            MemoryStream streambatle = new MemoryStream();
            streambatle.Write(www.bytes, 0, www.bytes.Length);
            db.OpenStream("stream2", streambatle);
            SQLiteQuery query;

            //获取错误名字表，用来随机名字时核对
            query = new SQLiteQuery(db, "SELECT * FROM WrongName");
            while (query.Step())
            {
                wrongnamelist.Add(query.GetString("Name"));
            }
            query.Release();

            //获取昵称字表，随机姓名
            query = new SQLiteQuery(db, "SELECT * FROM Name");
            while (query.Step())
            {
                // Each row is checked per column, so a row can add a piece to one list and not the
                // other.
                if (IsNameOK(query.GetString("Name01")))
                {
                    name01list.Add(query.GetString("Name01"));
                }
                if (IsNameOK(query.GetString("Name02")))
                {
                    name02list.Add(query.GetString("Name02"));
                }
            }
            query.Release();

            db.Close();

        }
        else
        {
            Debug.LogError("没有找到data");
        }
        db.Close();

        RandName();
    }
    void RandName()
    {
        // The name is one random first piece joined to one random second piece. Random.Range with
        // ints excludes the upper bound, so each index stays within the list.
        string name = name01list[UnityEngine.Random.Range(0, name01list.Count)] + name02list[UnityEngine.Random.Range(0, name02list.Count)];
        InputText.text = name;
        if (firstRandom)
        {
            firstRandom = false;
            return;
        }
    }

    /// <summary>
    /// 确定输入名称
    /// </summary>
    void Ok()
    {
        // Emptiness is tested on the trimmed text, but the text is saved exactly as typed.
        if (!string.IsNullOrEmpty(InputText.text.Trim()))
        {

            if (IsNameOK(InputText.text))
            {
                // Online play writes the nickname directly into the account data. Other modes go
                // through SetNickName.
                if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET)
                {
                    GameManager.GetInstance().savedata.account.nickname = InputText.text;
                }
                else
                {
                    GameManager.GetInstance().savedata.SetNickName(InputText.text);
                }
                // The panel is hidden, and so disposed, before overAct runs.
                Show(false);
                if (overAct != null) overAct();
            }
            else
            {
                NoticePanel.GetInstance().Refresh("包含非法字符!", false, null);
            }
        }
        else
        {
            NoticePanel.GetInstance().Refresh("昵称不能为空!", false, null);
        }
    }
    //随机名字时检测
    bool IsNameOK(string str)
    {
        // A plain substring test, so a blocked word anywhere in the name fails it. An empty block
        // list lets every name pass.
        for (int i = 0; i < wrongnamelist.Count; i++)
        {
            if (str.Contains(wrongnamelist[i]))
            {
                return false;
            }
        }
        return true;
    }
    public override void Dispose()
    {
        // Clearing the lists makes the next Init load the name database again.
        name01list.Clear();
        name02list.Clear();
        wrongnamelist.Clear();
        base.Dispose();
    }
    /// <summary>
    /// 显示面板
    /// </summary>
    public override void Show(bool b)
    {
        // The panel is created lazily, both on first use and after its display object has been
        // destroyed.
        if (gcom == null || this.transform == null)
        {
            UIPackage.AddPackage("ui/nickname");
            var com = UIPackage.CreateObject("nickname", "NamePanel").asCom;
            GRoot.inst.AddChild(com);
            Init(com);
            this.gcom.fairyBatching = true;//fgui的优化 减少drawcall
            gcom.MakeFullScreen();
            // Placed below NoticePanel's order of 499, so error notices raised by Ok draw on top
            // of this panel.
            com.sortingOrder = 480;
        }


        base.Show(b);
        if (b)
        {
            UIControlG.GetInstance().addUI(transform.gameObject);

        }
        else
        {
            UIControlG.GetInstance().closeUI(transform.gameObject);
            // Hiding releases the UI package and the panel data. Outside online play it also
            // closes the first guide step and lets GameManager check the guide again.
            UIPackage.RemovePackage("ui/nickname");
            Dispose();
            if (!GameManager.GetInstance().gamenettype.Equals(GameNetType.INTERNET))
            {
                Guide01.GetInstance().Show(false);
                GameManager.GetInstance().CheckGuide();
            }

        }
    }
}
