/*
 * Redeems gift codes typed into a FairyGUI text input and grants the matching rewards. Show loads
 * the "ui/gift" package and builds the component on first use, then Init wires the close and
 * redeem buttons, the input's focus colours and TV remote navigation. Onclick strips newlines from
 * the code and then takes one of two paths. In local-gift mode it asks the save data which fixed
 * reward applies. Otherwise it works out a user id, looks up or creates the account through
 * testHttp, and starts SubmitcdKey, which sends the code to the server and turns the JSON reply
 * into rewards or an error notice.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.EventSystems;

using LitJson;
using FairyGUI;
using GSDKUnityLib;

public class GiftPanel : GPanelBase {
	/// <summary>
	/// Host for coroutines; it is added in Init, so the online redemption path needs Init to have
	/// run first.
	/// </summary>
	private MonoComponent mono;

	/*
		   1:金币 
		   2:钻石 
		   3:英雄卡片 
		   4:体力
	 */

	private static string cdkurl = "http://gateway.game.example/api/activecode?";

	/// <summary>
	/// Shared panel instance, created on the first GetInstance call.
	/// </summary>
	private static GiftPanel _instance;

	public GiftPanel() {
	}

	public static GiftPanel GetInstance() {
		if (_instance == null) {
			_instance = new GiftPanel();
		}
		return _instance;
	}
	/// <summary>
	/// The code entry field; Onclick reads it and the focus handlers recolour it.
	/// </summary>
	FairyGUI.GTextInput textField;
	public override void Init(GComponent c) {
		base.Init(c);

		// Remote-control navigation for the panel; its back button is bound to the close button.
		ControlUITVG tcontrol = c.displayObject.gameObject.AddComponent<ControlUITVG>();

		GObject button = c.GetChild("CloseBtn");
		button.onClick.Add(Close);
		tcontrol.backBtn = UIManager.GetInstance().AddTvBtnG(button);

		mono = transform.gameObject.AddComponent<MonoComponent>();

		c.GetChild("scaler").asCom.GetChild("giftLeft").asCom.GetChild("Button").onClick.Add(Onclick);
		List<TVBtnG> blist = new List<TVBtnG>();
		textField = c.GetChild("scaler").asCom.GetChild("giftLeft").asCom.GetChild("input").asCom.GetChild("title").asTextInput;
		textField.onFocusIn.Add(RefreshColor);
		textField.onFocusOut.Add(RefreshGreyColor);
		// The input entry is added first because blist[0] is then marked as an INPUT entry; the
		// redeem button comes second.
		blist.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("scaler").asCom.GetChild("giftLeft").asCom.GetChild("input")));
		blist[0].btntype = TVBtnG.btnType.INPUT;
		blist.Add(UIManager.GetInstance().AddTvBtnG(c.GetChild("scaler").asCom.GetChild("giftLeft").asCom.GetChild("Button")));


		tcontrol.isGetOldBut = false;
		tcontrol.refreshButtonsTable(blist, blist.Count, 1, 2, 0, 1);

		// Switches controller c1 to page 1 on the internal network or this channel; Show does the
		// same for another list of channels.
		if (GSDKpay.IsInternalNetwork || GSDK.Instance.GSDKChannelName.Equals("huaweiTV")) {
			SetControllerState("c1", 1);
		}


	}

	private void Onclick() {
		string cdkey = textField.text;
		Debug.Log(cdkey);
		// Line breaks are removed, so input made only of newlines becomes empty and gets the
		// "cannot be empty" notice.
		cdkey = cdkey.Replace("\n", string.Empty);
		if (cdkey != null && cdkey != string.Empty) {
			switch (cdkey) {
				case "paytestopen":
					GSDKpay.openTestPay = 16;
					return;
				case "paytestopen2":
					GSDKpay.openTestPay = 15;
					return;
				default:
					break;
			}
		} else {
			NoticePanel.GetInstance().Refresh("礼包码不能为空", false, null, false, false);
			return;
		}

		if (GameManager.isLocalGift()) {
			// This passes the field text as typed, not the stripped cdkey; a result outside 1 to 4
			// (e.g. 0) leaves rewards empty and shows the incorrect-code notice.
			int gifttype = GameManager.GetInstance().savedata.UseLocalCode(textField.text);

			List<Reward> rewards = new List<Reward>();
			if (gifttype == 1) {
				//100000金币
				Reward newr = new Reward(RewardType.Coin, 0, 100000);
				rewards.Add(newr);
			} else if (gifttype == 2) {
				//100钻石
				Reward newr = new Reward(RewardType.Diamond, 0, 100);
				rewards.Add(newr);
			} else if (gifttype == 3) {
				//30钻石
				Reward newr = new Reward(RewardType.Diamond, 0, 30);
				rewards.Add(newr);
			} else if (gifttype == 4) {
				//150体力
				Reward newr = new Reward(RewardType.Power, 0, 150);
				rewards.Add(newr);
			}

			if (rewards.Count > 0) {
				List<RewardProcess> liss = GameManager.GetInstance().ToGetReward(rewards, true);
				ShowAllRewardManager.GetInstance().BeginShow(liss, true);
			} else {
				NoticePanel.GetInstance().Refresh("礼包码不正确", false, null, false, false);
			}
			return;
		}

		// A fresh GUID is the fallback id. Online it is replaced by the character id; offline a
		// stored non-empty, non-"0" cdk_uid wins, otherwise this GUID is saved so later
		// redemptions reuse it.
		string uid = Guid.NewGuid().ToString() + string.Empty;

		if (GameManager.GetInstance().gamenettype == GameNetType.INTERNET) {
			if (NetManager.IsDisconnected()) {
				NetManager.TimeOut();
				return;
			}
			uid = NetManager.character.Id.ToString();
		} else {
			if (GameManager.GetInstance().savedata.account.cdk_uid != null && GameManager.GetInstance().savedata.account.cdk_uid != string.Empty && GameManager.GetInstance().savedata.account.cdk_uid != "0") {
				uid = GameManager.GetInstance().savedata.account.cdk_uid;
			} else {
				GameManager.GetInstance().savedata.SetCdkUid(uid);
			}
		}

		try {
			// A staut of 1 with AccountID "-1" means no account exists, so one is created first.
			// Either way the account id is saved before the code is submitted; any other staut
			// shows a network error.
			testHttp.GetInstance().getsave(uid, (JsonData doc) => {

				if ((int)doc["staut"] == 1) {
					if ((string)doc["AccountID"] == "-1") {
						testHttp.GetInstance().CreateNewCharacter(uid, (JsonData doc1) => {
							if ((int)doc1["staut"] == 1) {
								string aaid = (string)doc1["AccountID"];
								//查出账号id啦
								if (aaid != "-1") {
									GameManager.GetInstance().savedata.SetAccountID(aaid);
									//提交兑换
									mono.StartCoroutine(SubmitcdKey(cdkey, (aaid)));

								}
							} else {
								NoticePanel.GetInstance().Refresh("兑换失败", false, null, false, false);
							}
						});
					} else {
						string aaid = (string)doc["AccountID"];
						//查出账号id啦
						GameManager.GetInstance().savedata.SetAccountID(aaid);
						//提交兑换
						mono.StartCoroutine(SubmitcdKey(cdkey, aaid));
					}
				} else {
					NoticePanel.GetInstance().Refresh("网络错误", false, null, false, false);
				}
			});

		} catch (Exception e) {
			NoticePanel.GetInstance().Refresh("未知错误", false, null, false, false);
			Debug.LogError(e.Message);
		}

	}
	/// <summary>
	/// 提交Cdkey
	/// </summary>
	IEnumerator SubmitcdKey(string cdkey, string accountid) {

		// Plain concatenation: accountid "42" and code "ABC" append "id=42&code=ABC" to cdkurl.
		string url = cdkurl + "id=" + accountid + "&code=" + cdkey;

		WWW www = new WWW(url);
		Debug.Log(url);
		// Waits for the request to finish; a non-null error means the transfer failed and no JSON
		// is parsed.
		yield return www;
		if (www.error != null) {
			Debug.Log("提交失败" + www.error);
			NoticePanel.GetInstance().Refresh("网络错误", false, null, false, false);
		} else {
			JsonData jd = LitJson.JsonMapper.ToObject(www.text);
			Debug.Log("json ：" + jd.ToJson());
			bool status = (bool)jd["status"];
			if (status) {
				int dnum = int.Parse(jd["data"]["num"].ToString());
				int dtype = int.Parse(jd["data"]["gift_type"].ToString());
				string dgiftname = jd["data"]["gift_name"].ToString();
				string gift_no = jd["data"]["gift_no"].ToString();

				Debug.Log("领取成功：！num:" + dnum + " gift_type:" + dtype + " gift_name:" + dgiftname + " gift_no:" + gift_no);

				/*
				   1:金币 
				   2:钻石 
				   3:英雄卡片 
				   4:体力
				 */
				List<Reward> rewards = new List<Reward>();
				if (dtype == 1) {
					Reward newr = new Reward(RewardType.Coin, 0, (dnum));
					rewards.Add(newr);
				} else if (dtype == 2) {
					Reward newr = new Reward(RewardType.Diamond, 0, dnum);
					rewards.Add(newr);
				} else if (dtype == 3) {
					// For hero cards gift_no holds the hero id. With 10 heroes, gift_no "3" and
					// num 2 give a Hero reward of id 3, count 2; an id of 0, one above 10, or num
					// 0 adds nothing, and the empty list is still passed on.
					int herotrueid = 0;
					int.TryParse(gift_no, out herotrueid);
					if (herotrueid > 0 && herotrueid <= GameManager.GetInstance().localdata.herolist.Count && dnum > 0) {
						Reward newr = new Reward(RewardType.Hero, herotrueid, dnum);
						rewards.Add(newr);
					}

				} else if (dtype == 4) {
					Reward newr = new Reward(RewardType.Power, 0, dnum);
					rewards.Add(newr);
				}

				List<RewardProcess> liss = GameManager.GetInstance().ToGetReward(rewards,true);
				ShowAllRewardManager.GetInstance().BeginShow(liss,true);
			} else if (jd.Keys.Contains("code")) {
				// Parsing to int and back lets a numeric or string code match the case labels; a
				// non-numeric code makes int.Parse throw.
				string re_code = int.Parse(jd["code"].ToString()) + "";
				switch (re_code) {
					case "400":
						NoticePanel.GetInstance().Refresh("账号不存在", false, null, false, false);
						break;
					case "500":
						NoticePanel.GetInstance().Refresh("参数错误", false, null, false, false);
						break;
					case "501":
						NoticePanel.GetInstance().Refresh("礼包码不正确", false, null, false, false);
						break;
					case "502":
						NoticePanel.GetInstance().Refresh("礼包码已使用", false, null, false, false);
						break;
					default:
						NoticePanel.GetInstance().Refresh("未知错误", false, null, false, false);
						break;
				}
			} else {
				NoticePanel.GetInstance().Refresh("未知错误", false, null, false, false);
			}
		}
	}

	private void RefreshColor() {
		// On focus the text turns a warm highlight colour.
		textField.color = new Color(1f, 236 / 255f, 171 / 255f);
	}

	private void RefreshGreyColor() {
		// Grey is restored only when the field is empty, so typed text keeps the highlight after
		// focus leaves.
		if (textField.text.Equals(string.Empty)) {
			textField.color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
		}
	}

	public override void Show(bool b) {

		// Builds the UI when no component exists yet and sets DisposeAct as the close action, so
		// closing tears everything down.
		if (gcom == null || transform == null) {
			FairyGUI.UIPackage.AddPackage("ui/gift");
			FairyGUI.GComponent com = FairyGUI.UIPackage.CreateObject("gift", "GiftPanel").asCom;
			GRoot.inst.AddChild(com);
			Init(com);

			gcom.fairyBatching = true;
			gcom.MakeFullScreen();

			if (GSDK.Instance.GSDKChannelName == "cyberTV"
				|| GSDK.Instance.GSDKChannelName == "leTV"
				|| GSDK.Instance.GSDKChannelName == "eGameINTV"
				|| GSDK.Instance.GSDKChannelName == "tjltINTV"
				|| GSDK.Instance.GSDKChannelName == "tjltTV"
				|| GSDK.Instance.GSDKChannelName == "domyTV") {
				SetControllerState("c1", 1);
			}

			closeAct = DisposeAct;
		}
		base.Show(b);
		if (b) {
			// Registers the panel with UIControlG; DisposeAct undoes this with closeUI.
			UIControlG.GetInstance().addUI(transform.gameObject);
		} else {
		}
	}

	/// <summary>
	/// Unregisters the panel, unloads the package it loaded and disposes the panel.
	/// </summary>
	private void DisposeAct() {
		UIControlG.GetInstance().closeUI(transform.gameObject);
		UIPackage.RemovePackage("ui/gift");
		Dispose();
	}
}
