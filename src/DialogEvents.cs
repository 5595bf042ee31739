/// <summary>
/// Lazily created shared event hub. It remembers the type of the dialog entry on screen, which
/// DialogBox sets, and attaches it to every confirm notification; it starts as Confirm.
/// </summary>
public class DialogEvents
{
    public delegate void DialogConfirmCallback(bool inputValue, bool end, DialogType dialogType);
    public event DialogConfirmCallback onDialogConfirm;

    private static DialogEvents _instance = null;
    private DialogType curDialogType;

    public static DialogEvents GetInstance()
    {
        if (_instance == null)
        {
            _instance = new DialogEvents();
        }

        return _instance;
    }

    public DialogType DialogType { set => curDialogType = value; get => curDialogType; }

    public DialogEvents()
    {
        curDialogType = global::DialogType.Confirm;
    }

    public void OnDialogConfirm(bool inputValue, bool end)
    {
        onDialogConfirm?.Invoke(inputValue, end, curDialogType);
    }
}
