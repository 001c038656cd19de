/*
 * A modal text prompt. Reveal fills in the title, placeholder and starting text, stores a submit
 * callback and an optional validator, then shows the view and focuses the field. The validator
 * returns an error string, and an empty string means the input is valid. TryValidate shows that
 * string and greys the submit button when it is not empty. Submit passes the text to the callback
 * and hides the view.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;

public class InputView : View
{
    private static InputView _inputView;

    /// <summary>
    /// Finds the instance in the scene if Awake has not set it yet.
    /// </summary>
    public static InputView inputView
    {
        get
        {
            if (_inputView == null)
            {
                _inputView = FindObjectOfType<InputView>();
            }

            return _inputView;
        }
    }

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI validationText;
    public TextMeshProUGUI placeHolderText;

    public TMP_InputField inputField;

    private Action<string> submitCallback;
    public GlowingButton submitButton;

    private Func<string, string> validateCallback;

    protected override void Awake()
    {
        _inputView = this;
        Hide();
        base.Awake();
    }

    public void Reveal(string message, string placeHolder, Action<string> _submitCallback, Func<string, string> validationCallback, string initialValue="")
    {
        titleText.text = message;
        placeHolderText.text = placeHolder;
        submitCallback = _submitCallback;
        inputField.text = initialValue;
        
        if (validationCallback != null)
        {
            validateCallback = validationCallback;
            validationText.enabled = true;
            validationText.text = "";
        }
        else
        {
            validateCallback = null;
            validationText.enabled = false;
        }
        
        
        
        EnableSubmitButton(true);
        // The button is enabled first, so a prompt without a validator always starts submittable;
        // then the initial value is checked at once.
        TryValidate();
        Reveal();
        inputField.Select();
        inputField.ActivateInputField();
    }

    void EnableSubmitButton(bool val)
    {
        submitButton.disabled = !val;
    }

    public void Submit()
    {
        // The callback runs before Hide, so it sees the view still shown.
        submitCallback.Invoke(inputField.text);
        Hide();
    }

    public void TryValidate()
    {
        if (validateCallback != null)
        {
            string errorMsg = validateCallback.Invoke(inputField.text);
            // Validators must return an empty string, not null, for valid input, because Length is
            // read directly.
            EnableSubmitButton(errorMsg.Length == 0);

            validationText.text = errorMsg;
        }
    }
}
