/*
 * Drives a button's look on its own Image. The normal state shows normalSprite, or makes the Image
 * fully transparent when there is none, and the selected state restores full opacity and shows
 * selectedSprite. The normal state also resets scale to 1 and is applied on Awake and on disable,
 * so a hidden button comes back looking normal.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonView : MonoBehaviour
{
    [SerializeField] private Sprite normalSprite;
    [SerializeField] public Sprite selectedSprite;
    [SerializeField] private Image buttonImage;

    Vector3 increasedSize = new Vector3(1.1f, 1.1f, 1f);
    Vector3 normalSize = new Vector3(1f, 1f, 1f);

    public UnityEvent OnSelectEvent;

    private void Awake()
    {
        // Overwrites the serialized field with the Image on this same object, which must have one.
        buttonImage = GetComponent<Image>();
        buttonImage.enabled = true;
        SetNormalSprite();
    }

    private void OnDisable()
    {
        SetNormalSprite();
    }

    public void SetNormalSprite()
    {
        if (normalSprite != null)
        {
            buttonImage.sprite = normalSprite;
        }
        else
        {
            buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, 0f);
        }
        SetNormalSize();
    }


    public virtual void SetSelectedSprite()
    {
        buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, 1f);
        buttonImage.sprite = selectedSprite;

        OnSelectEvent?.Invoke();
    }

    public virtual void SetSubmittedSprite()
    {

    }

    public void IncreaseSize()
    {
        transform.localScale = increasedSize;
    }

    public void SetNormalSize()
    {
        transform.localScale = normalSize;
    }
}
