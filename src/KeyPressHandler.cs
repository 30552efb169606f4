/*
 * Lets a keyboard key stand in for a UI Button by invoking that Button's onClick. The component
 * turns itself off in Awake, so keys are polled only after other code enables it. Trigger fires
 * the click from code.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyPressHandler : MonoBehaviour
{                
    public KeyCode _key;
    public bool _triggerOnKeyUp;

    public Button Button { get; private set; }              

    private void Awake()
    {
        Button = GetComponent<Button>();
        this.enabled = false;
    }

    private void LateUpdate()
    {
        // In key-up mode the click fires on release; otherwise it fires on press.
        if ((!_triggerOnKeyUp && Input.GetKeyDown(_key)) || 
            (_triggerOnKeyUp && Input.GetKeyUp(_key)))
        {
            Button.onClick.Invoke();
        }
    }

    public void Trigger()
    {
        Button.onClick.Invoke();
    }
}
