public enum DialogType
{
    Confirm,
    YesNo,
    Informative,
    Branch
}
