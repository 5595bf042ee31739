// Stand-in for the text package (TMPro): texts with their sprite asset, and the dropdown.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject { }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public TMP_SpriteAsset spriteAsset;

        public void SetText(string sourceText, bool syncTextInputBox = true) => text = sourceText ?? "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>A click opens its options as buttons under it; choosing one sets the value.</summary>
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        public class OptionDataList
        {
            public List<OptionData> options = new List<OptionData>();
        }

        public class DropdownEvent : UnityEngine.Events.UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int current;
        GameObject list;

        public int value
        {
            get => current;
            set
            {
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }

        public override void Click()
        {
            if (list) Destroy(list);
            list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                var item = new GameObject("Item " + i, typeof(RectTransform));
                item.transform.SetParent(list.transform, false);
                item.AddComponent<TextMeshProUGUI>().text = options[i].text;
                item.AddComponent<Button>().onClick.AddListener(() =>
                {
                    value = index;
                    Destroy(list);
                    Select();
                });
            }
        }
    }
}
