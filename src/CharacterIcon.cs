/*
 * Binds one slot of the character list: Refresh sets controller c1 to 0 for a null character, or
 * to 1 with its name and ID. A click on an empty slot calls NetManager.NewCharacterCheck; on a
 * filled slot it stores the character in NetManager and sends EnterGame with its Id. Init must run
 * before Refresh, since both use gcom.
 */
using FairyGUI;
using CyvaTec.Games.Entity;

public class CharacterIcon : GPanelBase
{
    public TVBtnG tvbtnG;
    CharacterData _data;
	
	public CharacterIcon()
	{

	}


    public override void Init(GComponent c)
    {
        base.Init(c);
        tvbtnG = UIManager.GetInstance().AddTvBtnG(gcom);

        gcom.onClick.Add(OnClick);
        // The TV button's choose callback hands this icon to CharacterListPanel.chooseItem.
        tvbtnG.tvonchoose = OnChoose;
    }

    public void Refresh(CharacterData data)
    {
        _data = data;
        if (_data==null)
        {
            SetControllerState("c1", 0);
        }
        else
        {
            SetControllerState("c1", 1);
            gcom.GetChild("nickname").asTextField.text = data.Name;
            gcom.GetChild("time").asTextField.text = "ID:" + data.Id;

        }

    }

    void OnChoose()
    {
        CharacterListPanel.GetInstance().chooseItem(this);
    }


    void OnClick()
    {
       
        if (_data==null)
        {
            NetManager.NewCharacterCheck();
        }
        else
        {
            NetManager.character = _data;
            EnterGameRequest request = new EnterGameRequest();
            request.Id = NetManager.character.Id;
            NetManager.Session.EnterGame(request);
        }
        
    }

}
