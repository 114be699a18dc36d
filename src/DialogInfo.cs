/*
 * One dialog line: the speaker's role type and id, the text, and its step.
 */
using UnityEngine;

public class DialogInfo
{
    public RoleType roletype;
    public int roleid;
    public string dialog;
    public DialogStep step;
}
