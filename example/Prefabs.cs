/*
 * Builds the templates the scripts instantiate, all as children of one root named Prefabs created
 * apart from the scene's objects. Each helper builds a small hierarchy and then hands its parts to
 * the script on the top object through a chain of Set calls, so the names passed to Set must match
 * that script's fields. The constructor fills the public fields, which other code reads to pick a
 * template.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneTools;

namespace Example
{
    /// <summary>
    /// The prefabs the scripts instantiate, kept under an inactive root as assets are kept out of the
    /// scene: fish and bait models, the store's counter item, inventory slot, branch option and
    /// notification. Art is a blank placeholder.
    /// </summary>
    public class Prefabs
    {
        public GameObject troutModel, perchModel, carpModel, wormModel, shrimpModel;
        public GameObject storeItem, inventorySlot, branchOption, notification;

        public Prefabs()
        {
            Transform root = Obj("Prefabs", null, null, false).transform;
            troutModel = FishModel("Trout", root);
            perchModel = FishModel("Perch", root);
            carpModel = FishModel("GoldenCarp", root);
            // Bait models and the store item are bare objects with no children or scripts.
            wormModel = Obj("WormModel", root);
            shrimpModel = Obj("ShrimpModel", root);
            storeItem = Obj("StoreItem", root);
            inventorySlot = InventorySlot(root);
            branchOption = BranchOption(root);
            notification = Notification(root);
        }

        static GameObject FishModel(string name, Transform root)
        {
            // The outer object holds the collider and script, while the "Mesh" child carries Front
            // and Back markers 0.3 ahead and behind along z; the collider's 0.6 depth spans
            // exactly the 0.6 between them.
            GameObject fish = Obj(name + "Model", root);
            GameObject model = Obj("Mesh", fish.transform);
            Transform front = Obj("Front", model.transform, new Vector3(0, 0, 0.3f)).transform;
            Transform back = Obj("Back", model.transform, new Vector3(0, 0, -0.3f)).transform;
            var collider = fish.AddComponent<BoxCollider>();
            collider.size = new Vector3(0.2f, 0.2f, 0.6f);
            // The collider starts disabled and is handed to MoveFishModel with the other parts.
            collider.enabled = false;
            fish.AddComponent<MoveFishModel>().Set("fishModel", model).Set("front", front).Set("back", back).Set("_collider", collider);
            return fish;
        }

        static GameObject InventorySlot(Transform root)
        {
            GameObject slot = UI("InventorySlot", root);
            slot.AddComponent<Image>();
            var button = slot.AddComponent<Button>();
            var icon = Image("Icon", slot.transform);
            var itemName = Text("Name", slot.transform);
            var size = Text("Size", slot.transform);
            // A slot has two alternative groups: SelectUnique, with a check mark, and SelectGroup,
            // with a count starting at "0" and +/- buttons.
            GameObject unique = UI("SelectUnique", slot.transform);
            GameObject selected = Image("Selected", unique.transform, Sprite("check mark")).gameObject;
            GameObject group = UI("SelectGroup", slot.transform);
            var count = Text("Count", group.transform, "0");
            GameObject groupButtons = UI("GroupButtons", group.transform);
            var add = Button("Add", groupButtons.transform, "+");
            var remove = Button("Remove", groupButtons.transform, "-");
            slot.AddComponent<InventoryItemUI>()
                .Set("button", button).Set("addButton", add).Set("removeButton", remove).Set("image", icon)
                .Set("selectUniqueContainer", unique.transform).Set("selectedImage", selected.transform)
                .Set("selectGroupContainer", group.transform).Set("selectGroupButtons", groupButtons.transform)
                .Set("selectGroupCountText", count).Set("itemName", itemName).Set("size", size)
                .Set("rectTransform", (RectTransform)slot.transform);
            return slot;
        }

        static GameObject BranchOption(Transform root)
        {
            GameObject option = UI("BranchOption", root);
            var button = Button("Option", option.transform, "");
            // Passing true to GetComponentInChildren also finds the button's label when it sits on
            // an inactive child.
            option.AddComponent<BranchUIItem>().Set("text", button.GetComponentInChildren<TextMeshProUGUI>(true)).Set("button", button);
            return option;
        }

        static GameObject Notification(Transform root)
        {
            GameObject item = UI("Notification", root);
            // Title and Content sit inside Container rather than on the item itself, and
            // NotificationItem is given Container along with both texts.
            GameObject container = UI("Container", item.transform, null, false);
            item.AddComponent<NotificationItem>()
                .Set("container", container)
                .Set("title", Text("Title", container.transform))
                .Set("content", Text("Content", container.transform));
            return item;
        }
    }
}
