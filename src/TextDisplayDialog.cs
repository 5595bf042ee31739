/*
 * Reveals a dialog string gradually, one character per fixed step once a delay has passed. Spaces
 * are shown without waiting, and rich-text tags are written out whole. A skip event or EndInput
 * shows the full text at once. HasEnded turns true when every character is shown or the text was
 * skipped, and SetInputString starts a new reveal.
 */
using UnityEngine;

public class TextDisplayDialog : TextDisplay
{
    private string displayString;
    private char[] chars;
    [SerializeField] private string inputString;

    private int nextCharacter;
    private float timePassed = 0;
    [SerializeField] private float writeDelay = .05f;

    private bool hasEnded = false;
    public bool HasEnded => hasEnded;

    protected override void Start()
    {
        base.Start();

        chars = inputString.ToCharArray();
        timePassed = 0;
        nextCharacter = 0;
        hasEnded = false;

        GameEvents.Cur.onTryToSkipDialog += () =>
        {
            EndInput();
        };
    }

    void FixedUpdate()
    {
        GetNextCharacter();
    }

    private void GetNextCharacter()
    {
        timePassed += Time.fixedDeltaTime;

        // The end flag is set on the fixed step after the last character is shown.
        if(nextCharacter >= chars.Length)
        {
            hasEnded = true;
            return;
        }

        // timePassed grows before this check, so with a delay of 0.05 and a fixed step of 0.02 it
        // reads 0.02, 0.04, then 0.06, and a character appears every third step.
        if (timePassed > writeDelay || chars[nextCharacter] == ' ')
        {
            timePassed = 0;

            // Copies from '<' up to but not including '>', and the append below adds the '>', so
            // "<b>" shows up in a single step.
            if(chars[nextCharacter].Equals('<'))
                do
                {
                    displayString += chars[nextCharacter++];
                }while (nextCharacter < chars.Length && !chars[nextCharacter].Equals('>'));

            if (nextCharacter < chars.Length)
                displayString += chars[nextCharacter++];
            text.SetText(displayString);
        }
    }

    public void SetInputString(string inputString)
    {
        hasEnded = false;
        this.inputString = inputString;

        chars = this.inputString.ToCharArray();
        timePassed = 0;
        nextCharacter = 0;

        displayString = "";
    }

    public void SetWriteDelay(float writeDelay)
    {
        this.writeDelay = writeDelay;
    }

    /// <summary>
    /// Moving the index past the end makes GetNextCharacter stop appending; a second call does
    /// nothing.
    /// </summary>
    public void EndInput()
    {
        if (!hasEnded) 
        {
            hasEnded = true;
            displayString = inputString;
            text.SetText(displayString);
            nextCharacter = inputString.Length;
        }   
    }

    public void ClearInput()
    {
        displayString = "";
        text.SetText(displayString);
    }
}
