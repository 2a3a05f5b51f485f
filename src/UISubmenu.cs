/*
 * Keeps the button a submenu opens on and selects it when OpenSubmenu is called, with audio
 * suppressed and not as a mouse selection. LeaveSubmenu clears the stored submitted button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISubmenu : MonoBehaviour
{
    [SerializeField]
    private BaseButtonLogic firstButtonToSelect;
    public bool saveSubmittedButton;
    public BaseButtonLogic submittedButton { get; private set; }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void LeaveSubmenu()
    {
        submittedButton = null;
    }

    public void OpenSubmenu()
    {
        firstButtonToSelect.SelectButton(true, false);
    }

    public void SetSubmittedButton(BaseButtonLogic button)
    {
    }

    /// <summary>
    /// Replaces the button that OpenSubmenu selects next.
    /// </summary>
    public void SetFirstSelectedButton(BaseButtonLogic button)
    {
        firstButtonToSelect = button;
    }
}
