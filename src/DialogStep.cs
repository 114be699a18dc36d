// Dialog.Step: when in a level a dialog is spoken.
public enum DialogStep
{
    BEFOREBATTLE1 = 0
}
