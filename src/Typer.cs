/*
 * Types text into a GTextField one character per update, driven by the OnUpdate hook of
 * MonoComponent. SetComponent has to run before StartType, because it supplies the field and hooks
 * TyperUpdate. StartType resets the state and hides the continue button. Each update then appends
 * one character once 0.05 realtime seconds have passed. Bracket tags add matching closing tags to
 * preString, so partly typed styled text still displays closed. At the end it shows the button
 * again and calls finishAction.
 */
using System;
using System.Text;
using UnityEngine;
using FairyGUI;

public class Typer : MonoComponent
{
	private char[] typer;

	private GTextField textField;

	private bool fast;

	/// <summary>
	/// True until StartType starts a run, and true again once the last character is written.
	/// </summary>
	public bool finish = true;

	private GComponent continueBtn;

	private bool startType;

	private bool hideContinue;

	private bool hasPre;

	private string preString = string.Empty;

	private bool preStart;

	private int preNum;

	private StringBuilder builder = new StringBuilder();

	private Action finishAction;

	private float realTime;

	private int i;

	private float timer;

	/// <summary>
	/// With fast set, plain characters no longer reset the timer, so every update passes the delay
	/// check and the text advances one character per frame.
	/// </summary>
	public void ToFinish()
	{
		fast = true;
	}

	public void SetComponent(GTextField textField, GComponent continueBtn = null, bool hideContinue = true)
	{
		this.hideContinue = hideContinue;
		this.textField = textField;
		this.continueBtn = continueBtn;
		OnUpdate = TyperUpdate;
	}

	public void StartType(string text, Action finishAction = null)
	{
		if (continueBtn != null)
		{
			if (hideContinue)
			{
				continueBtn.visible = false;
			}
			else
			{
				continueBtn.alpha = 0f;
			}
		}
		textField.text = string.Empty;
		typer = text.ToCharArray();
		TypeAni();
		// The callback is assigned after the reset, but typing only moves forward in TyperUpdate,
		// so it is in place before it can be called.
		this.finishAction = finishAction;
	}

	private void TyperUpdate()
	{
		if (startType)
		{
			// realtimeSinceStartup ignores Time.timeScale, so typing keeps going while the game is
			// paused.
			if (Time.realtimeSinceStartup - timer < 0.05f)
			{
				return;
			}
			if (i < typer.Length)
			{
				// A <...> tag is copied in a single step, so an image appears at once instead of
				// character by character. A '<' with no closing '>' copies the rest of the
				// text.
				if (typer[i].Equals('<'))
				{
					while (i < typer.Length && !typer[i].Equals('>'))
					{
						builder.Append(typer[i]);
						textField.text = builder.ToString();
						i++;
					}
					if (i < typer.Length)
					{
						builder.Append(typer[i]);
					}
					textField.text = builder.ToString();
					i++;
					timer = Time.realtimeSinceStartup;
					return;
				}
				if (!preStart)
				{
					// The letter after '[' selects a closing tag, for example 'c' gives
					// "[/color]". That tag is appended to preString, and preNum counts the open
					// tags.
					if (typer[i].Equals('['))
					{
						while (!typer[i].Equals(']') && !typer[i + 1].Equals('['))
						{
							if (typer[i].Equals('['))
							{
								preNum++;
								switch (typer[i + 1])
								{
								case 'b':
									preString += "[/b]";
									break;
								case 'i':
									preString += "[/i]";
									break;
								case 'u':
									preString += "[/u]";
									break;
								case 's':
									preString += "[/sup]";
									break;
								case 'c':
									preString += "[/color]";
									break;
								}
							}
							builder.Append(typer[i]);
							i++;
						}
					}
					else
					{
						builder.Append(typer[i]);
						i++;
						textField.text = builder.ToString() + preString;
						if (!fast)
						{
							timer = Time.realtimeSinceStartup;
						}
					}
					if (!preString.Equals(string.Empty) && typer[i + 1].Equals('['))
					{
						preStart = true;
					}
				}
				else
				{
					// Copies the closing tags in one step, until preNum matching ']' have been
					// seen, and clears the temporary closers they replace.
					preString = string.Empty;
					while (preNum > 0)
					{
						if (typer[i].Equals(']'))
						{
							preNum--;
						}
						builder.Append(typer[i]);
						i++;
					}
					preStart = false;
				}
			}
			else
			{
				// The callback runs after finish becomes true.
				startType = false;
				finish = true;
				if (continueBtn != null)
				{
					if (hideContinue)
					{
						continueBtn.visible = true;
					}
					else
					{
						continueBtn.alpha = 1f;
					}
				}
				if (finishAction != null)
				{
					finishAction();
				}
			}
		}
	}

	private void TypeAni()
	{
		startType = true;
		fast = false;
		finish = false;
		hasPre = false;
		preString = string.Empty;
		preStart = false;
		preNum = 0;
		timer = Time.realtimeSinceStartup;
		i = 0;
		// The builder is reused between runs and is emptied here so that old text does not carry
		// over.
		if (builder.Length > 0)
		{
			builder.Remove(0, builder.Length);
		}
	}
}
