/*
 * Holds the chosen state of a uGUI button whose selection is set from code. Choose(true) shows the
 * selection mark and scales the button, then either sends a synthesized pointer click or calls
 * tvonchoose. Choose(false) removes the mark, restores the scale and the type-specific changes,
 * and calls tvchoosefalse. A ChangePos button lifts a target object by chooseAddY while chosen; an
 * INPUT button enables and focuses its InputField. openChoosePanel and CloseChoosePanel toggle
 * named children of the mark.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class TVBtn : MonoBehaviour
{
	public btnType btntype = btnType.NULL;
	public enum btnType
	{
		NULL,ChangePos,INPUT
	}
	
    public bool isStaticBtn = false;
	/// <summary>
	/// 获取选择特效
	/// </summary>
	private GameObject chooseEffect;

	/// <summary>
	/// 是否能够 头对对换位置</summary>
	public bool canEndToEnd=false;
	/// <summary>
	/// 是否可以被选择
	/// </summary>
	public bool canchoose=true;
    /// <summary>
    /// 当在选中状态下时缩放大小，为0则不缩放
    /// </summary>
    public float chooseScale = 1;
    /// <summary>
    /// 正常状态下大小,在选择状态下会相对保持此大小，为0则不进行缩放
    /// </summary>
    public float mylocalScale = 1;
    /// <summary>
    /// 显示此按钮UI所属的UI自动布局控制器
    /// </summary>
    public ControlUITV myControlUITV=null;
    /// <summary>
    /// 是否只有**在选择到时**进行调用，取消只点击调用Touch方法
    /// </summary>
    public bool touchToOnClick=false;
	public GameObject OnClickToOtherBtn =null;
    /// <summary>
    /// 按钮UI所属的UI自动布局控制器的位置信息
    /// </summary>
    public int IndexX;
    public int IndexY;
    public int btnIndex;

    public int AppointLeftBtn = -1;
    public int AppointRightBtn = -1;
    public int AppointUpBtn = -1;
	public int AppointDownBtn = -1;
    /// /后面废弃，无法使用为true的情况，以前的处理是为false时选到就会调用
    /// </summary>
    public bool IsAnyKey = false;
	/// <summary>
	/// Holds the state from the previous Choose call. It is updated only at the end of Choose, so
	/// onChoose still sees the old value.
	/// </summary>
	private bool isOnChoose = false;

	/// <summary>
	/// True only while the synthesized click from onChoose is being processed, so click handlers
	/// can tell it apart from tvOnClick.
	/// </summary>
	public  bool isonChooseSendMessage;
	public Action<System.Object> tvonclick;
	public Action<System.Object> tvonchoose;
	public Action<System.Object> tvchoosefalse;

	/// <summary>
	/// Recorded once, the first time a ChangePos button is chosen or released; every later release
	/// restores this y.
	/// </summary>
	private Vector3 myinitpos = Vector3.zero;
	public  float chooseAddY;
	private bool getmyinitpos = false;
	public GameObject chooseAddYObj;

	private bool chooseNow = false;

	public bool hasOpenChoosePanel = false;
	public float hasChangePosY=0;
	private InputField inputfield;
    #region MonoBehaviour callbacks

    // Awake is called before Start.
    void Awake()
    {
	    // An optional child named "choose" serves as this button's own selection mark. Without it,
	    // marking is left to UIControl.
	    if (transform.Find("choose"))
	    {
		    chooseEffect = transform.Find("choose").gameObject;
	    }

	    // Defaults the lifted object to the button itself. Choose and onChoose repeat this check
	    // in case the field is cleared later.
	    if (chooseAddYObj == null)
	    {
		    chooseAddYObj = gameObject;
	    }

	    if (btntype == btnType.INPUT)
	    {
		    inputfield = GetComponent<InputField>();
	    }
    }

    // Start is called on the frame when a script is enabled just before
    // any of the Update methods is called the first time.
    void Start()
    {

    }

    // Update is called every frame, if the MonoBehaviour is enabled.
    void Update()  
    {
	    
    }

    #endregion
    
    /// <summary>
    /// 发送自定义点击器调用
    /// </summary>
    public void tvOnClick()
    {
        // A registered tvonclick replaces the pointer click; otherwise a pointer click is executed
        // on this object through the current EventSystem.
        if (tvonclick != null)
        {
            tvonclick(this);
        }
        else
        {
            ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }
    /// <summary>
    /// 设置为当前选中状态，将会发送选中到的器调用
    /// </summary>
    /// <param name="open"></param>
    public void ChooseNow(bool open)
    {
	    Choose(open);
    }
	/// <summary>
	/// 设置选中状态从而产生UI动画
	/// </summary>
	/// <param name="open"></param>
	public void Choose(bool open)
	{
		setChooseUIActive(open);
		if (open)
		{
			
		}
		if (!open)
		{
			
		}
		
		// With chooseScale 1.2 and mylocalScale 1, the scale is 1.2 while chosen and 1 after
		// release; a static button keeps 1 even when chosen. A chooseScale of 0 turns scaling off
		// both ways, a zero mylocalScale falls back to unit scale, and the two-argument Vector3
		// sets z to 0.
		if (open && !isStaticBtn)
        {
	        if (chooseScale != 0)
	        {
		        transform.localScale = new Vector3(chooseScale,chooseScale);
	        }
        }
        else 
        {
	        if (chooseScale != 0)
	        {
		        if (mylocalScale != 0)
		        {
			        transform.localScale = new Vector3(mylocalScale,mylocalScale);
		        }
		        else 
		        {
			        transform.localScale = Vector3.one;
		        }
	        }
        }

        if (open)
		{
			onChoose();
		}
        else
        {
	        if (tvchoosefalse != null)
	        {
		        tvchoosefalse(this);
	        }
	        if (btntype == btnType.ChangePos)
	        {
		        if (chooseAddYObj == null)
		        {
			        chooseAddYObj = gameObject;
		        }

		        if (!getmyinitpos && chooseAddYObj != null)
		        {
			        getmyinitpos = true;
			        myinitpos = chooseAddYObj.transform.localPosition;
		        }

		        if (getmyinitpos)
		        {
			        // Rewrites the position only when y has moved away from the recorded value,
			        // and keeps x and z as they are.
			        if (myinitpos.y != chooseAddYObj.transform.localPosition.y && chooseAddYObj != null)
			        {
				        chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x,myinitpos.y, chooseAddYObj.transform.localPosition.z);
			        }
		        }
	        }
	        else if (btntype == btnType.INPUT)
	        {
		        if (inputfield)
		        {
			        inputfield.enabled = false;
		        }
	        }

        }
        isOnChoose = open;
    }
	/// <summary>
	/// 点击时发送点击具体调用
	/// </summary>
	private void onChoose()
	{
		
		if (touchToOnClick)
        {
			// The click goes out only when the button was not already chosen, so calling
			// Choose(true) twice sends one click. An inactive object sends nothing.
			if (!(isOnChoose)&&gameObject.activeInHierarchy)
			{
				isonChooseSendMessage=true;
				ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
				isonChooseSendMessage = false;
			}
        }
        else
        {
	        if (tvonchoose != null&&gameObject.activeInHierarchy)
	        {
		        tvonchoose(this);
	        }
        }
        
        if (btntype == btnType.ChangePos)
        {
	        if (chooseAddYObj == null)
	        {
		        chooseAddYObj = gameObject;
	        }

	        if (!getmyinitpos && chooseAddYObj != null)
	        {
		        getmyinitpos = true;
		        myinitpos = chooseAddYObj.transform.localPosition;
	        }

	        if (getmyinitpos)
	        {
		        // The lift applies only while y still equals the recorded value, so repeated
		        // chooses do not stack. With recorded y 0 and chooseAddY 10, the first choose
		        // gives y 10, a second choose sees 10 and leaves it, and release sets it back to
		        // 0.
		        if (myinitpos.y == chooseAddYObj.transform.localPosition.y  && chooseAddYObj != null)
		        {
			        chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x,
				        chooseAddYObj.transform.localPosition.y+chooseAddY, chooseAddYObj.transform.localPosition.z);
		        }
	        }
        }
        else if (btntype == btnType.INPUT)
        {
	        if (inputfield)
	        {
				inputfield.enabled = true;
				// The field is enabled only while chosen; Choose(false) disables it again.
				inputfield.ActivateInputField();
	        }
        }
    }
	/// <summary>
	/// 设置ui选中状态
	/// </summary>
	/// <param name="Active"></param>
	private void setChooseUIActive(bool Active)
	{
		// A button with its own mark toggles that mark and, when chosen, passes null to
		// UIControl.ChooseBtn. A button without one passes its transform when chosen. Releasing a
		// button without a mark makes no UIControl call.
		if (chooseEffect)
		{
			chooseEffect.SetActive(Active);
			if (Active)
			{
				UIControl.GetInstance().ChooseBtn(null);
			}
		}
		else if (Active)
        {
            UIControl.GetInstance().ChooseBtn(transform);
        }
	}

	/// <summary>
	/// 设置在uiscrollview里的位置，设置按键的xy坐标和序号
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="index"></param>
	public void SetBtnIndex(int x,int y,int index)
	{
		IndexX = x;
		IndexY = y;
		btnIndex = index;
	}
		
	/// <summary>
	/// 获取按键的位置
	/// </summary>
	/// <returns></returns>
	public int[] GetBtnIndex()
	{
		// Returns a new two-element array of IndexX and IndexY; btnIndex is not included.
		int[] pos = { IndexX, IndexY };
		return pos;
	}
	/// <summary>
	/// 设置所属的ui
	/// </summary>
	/// <param name="uitv"></param>
	/// <param name="scrollsiewintX"></param>
	/// <param name="scrollviewintY"></param>
	public void SetMyControlUITV(ControlUITV uitv, float scrollsiewintX, float scrollviewintY)
	{
		myControlUITV = uitv;
	}
	public bool openChoosePanel()
	{
		// Returns false in every case. Switches the mark to its "choosep" child, hiding "Sprite
		// (1)" and "Sprite" only when "choosep" exists, and hides NOChoosePanel if it is active.
		bool result = false;
		setChooseUIActive(true);
		if (chooseEffect != null)
		{
            if (chooseEffect.transform.Find("choosep"))
            {
                chooseEffect.transform.Find("choosep").gameObject.SetActive(true);
                if (chooseEffect.transform.Find("Sprite (1)"))
                {
                    chooseEffect.transform.Find("Sprite (1)").gameObject.SetActive(false);
                }
                if (chooseEffect.transform.Find("Sprite"))
                {
                    chooseEffect.transform.Find("Sprite").gameObject.SetActive(false);
                }
            }
		}

		if (transform.Find("NOChoosePanel")&&transform.Find("NOChoosePanel").gameObject.activeSelf)
		{
			transform.Find("NOChoosePanel").gameObject.SetActive(false);
		}
        
		return result;
	}
    public void CloseChoosePanel()
    {
		// Mirror of openChoosePanel: restores the plain mark children and shows NOChoosePanel
		// again if it exists.
		if (chooseEffect != null)
		{
            if (chooseEffect.transform.Find("choosep"))
            {
                chooseEffect.transform.Find("choosep").gameObject.SetActive(false);
                if (chooseEffect.transform.Find("Sprite (1)"))
                {
                    chooseEffect.transform.Find("Sprite (1)").gameObject.SetActive(true);
                }
                if (chooseEffect.transform.Find("Sprite"))
                {
                    chooseEffect.transform.Find("Sprite").gameObject.SetActive(true);
                }
            }
		}
		if (transform.Find("NOChoosePanel") && transform.Find("NOChoosePanel").gameObject.activeSelf== false)
		{
			transform.Find("NOChoosePanel").gameObject.SetActive(true);
		}
    }


}
