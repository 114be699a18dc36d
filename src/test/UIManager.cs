/*
 * MonoBehaviour that starts the test UI. Start sets an 1136x640 content scale, loads the main
 * package, shows StartMenu and adds a "choose" component above it at sorting order 500. It then
 * initialises UIControlG on the root and makes StartMenu its current UI. The static instance is
 * set only in Start, so GetInstance returns null before then. Pressing A reloads scene 0, and
 * AddTvBtnG attaches a TVBtnG bound to the given object.
 */
using UnityEngine;
using FairyGUI;

using UnityEngine.SceneManagement;

namespace test
{
    public class UIManager : MonoBehaviour
    {
        private static UIManager _instance = null;

        void Start()
        {
            GRoot.inst.SetContentScaleFactor(1136, 640);

            _instance = this;
            UIConfig.defaultFont = "Font";
            UIPackage.AddPackage("ui/main");
            StartMenu.GetInstance().Show(true);
            GComponent u = UIPackage.CreateObject("main", "choose").asCom;
            GObject obj = GRoot.inst.AddChild(u);
            obj.sortingOrder = 500;
            obj.name = "choose";

            // UIControlG is initialised before changeUIImmediatly, which registers StartMenu as
            // the active UI.
            UIControlG.GetInstance().Init(GRoot.inst.displayObject.gameObject.transform);
            UIControlG.GetInstance().changeUIImmediatly(StartMenu.GetInstance().transform.gameObject);
        }


        void Update()
        {


            if (Input.GetKeyDown(KeyCode.A))

            {
                SceneManager.LoadScene(0);
            }
        }

        public static UIManager GetInstance()
        {

            return _instance;
        }

        public void OpenHeroPanel()
        {

            HeroPanel.GetInstance().Show(true);
        }


        public TVBtnG AddTvBtnG(GObject gobj)
        {
            // A null object only logs an error and returns null, so callers must check the result.
            if (gobj == null)
            {
                Debug.LogError("按钮为空");
                return null;
            }

            TVBtnG tvbtn = gobj.displayObject.gameObject.AddComponent<TVBtnG>();
            tvbtn.gobj = gobj;
            return tvbtn;
        }

    }
}
