/*
 * Fills a quality dropdown with the names of the listed render pipeline assets and selects the
 * current quality level. Choosing an option applies that index as the new quality level.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

public class GraphicsController : MonoBehaviour
{
    [SerializeField]
    private List<RenderPipelineAsset> qualityOptions;
    [SerializeField]
    private TMP_Dropdown dropdown;

    private void Start()
    {
        TMP_Dropdown.OptionDataList dropdownOptionList = new TMP_Dropdown.OptionDataList();
        foreach (var item in qualityOptions)
        {
            dropdownOptionList.options.Add(new TMP_Dropdown.OptionData(item.name));
        }

        dropdown.options = dropdownOptionList.options;
        // The level index is used directly as the dropdown index, so list order is expected to
        // match the project's quality levels.
        dropdown.value = QualitySettings.GetQualityLevel();
    }

    public void OptionChange(int value)
    {
        QualitySettings.SetQualityLevel(value);
    }
}
