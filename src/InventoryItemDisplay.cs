/*
 * Shows a spinning 3D model of the described item. On each description change it turns the display
 * camera on, destroys the previous model and instantiates the item's prefab under itemTransform.
 * The model and all its children are moved to that transform's layer. Closing the inventory turns
 * the camera off but leaves the last model in place.
 */
using UnityEngine;
using static GameEvents;

public class InventoryItemDisplay : MonoBehaviour
{
    [SerializeField] Transform itemTransform;
    [SerializeField] AnimationCurve curve;
    [SerializeField] float rotationSpeed;
    [SerializeField] float curProgression;
    [SerializeField] float curTarget;
    [SerializeField] float rotationStep;
    [SerializeField] GameObject displayCamera;

    GameObject curDisplayItem;

    public void Start()
    {
        curProgression = 0f;
        curTarget = 1f;

        GameEvents.Cur.onInventoryDescriptionChange += (InventoryItem item) =>
        {
            displayCamera.SetActive(true);
            Destroy(curDisplayItem);

            SetItem(item);
        };

        GameEvents.Cur.onInventoryClosed += () =>
        {
            displayCamera.SetActive(false);
        };
    }

    public void SetItem(InventoryItem item)
    {
        GameObject itemToDisplay = Instantiate(item.prop.prefab, itemTransform);
        curDisplayItem = itemToDisplay;

        ChangeLayerInChildren(itemToDisplay, itemTransform.gameObject.layer);
    }

    public void ChangeLayerInChildren(GameObject gameObject, int layer)
    {
        gameObject.layer = layer;

        foreach (var t in gameObject.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = layer;
    }

    public void Update()
    {
        // curProgression rises by up to curTarget per frame at rotationSpeed per second. The curve
        // value at that point sets how far each frame turns toward an extra rotationStep degrees.
        curProgression = Mathf.MoveTowards(curProgression, curProgression + curTarget, Time.deltaTime * rotationSpeed);

        itemTransform.rotation = Quaternion.Lerp(itemTransform.rotation,
            itemTransform.rotation * Quaternion.Euler(0, rotationStep, 0), curve.Evaluate(curProgression));
    }
}
