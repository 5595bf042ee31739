/*
 * Shows one selectable button per dialog branch and reuses pooled BranchUIItem objects,
 * instantiating new ones only when the pool runs short. Each button's click reports that branch's
 * stage index, preprocessing value and fail index through onBranchChosen. Pooled items beyond the
 * current branches are hidden, and the first shown item receives selection.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BranchContainer : MonoBehaviour
{
    [SerializeField]
    private GameObject branchDialogItemPrefab;
    
    [SerializeField]
    private GameObject branchDialogContainer;
    
    [SerializeField]
    private List<BranchUIItem> pool;

    public delegate void Func(int dialogStageIndex, DialogPreProcessingEnum dialogPreProcessingEnum, int failIndex);

    public void SetupOptions(DialogBranch[] dialogBranches, Func onBranchChosen)
    {
        BranchUIItem firstItem = null;
        int poolCount = 0;

        if (pool == null)
        {
            pool = new List<BranchUIItem>();
        }

        foreach (DialogBranch dialogBranch in dialogBranches)
        {
            BranchUIItem branchUIItem;

            // poolCount is both the next pool index to reuse and the count of items in use for
            // this dialog.
            if(pool.Count > poolCount)
            {
                branchUIItem = pool[poolCount];
                branchUIItem.gameObject.SetActive(true);
            } else
            {
                GameObject instance = Instantiate(branchDialogItemPrefab);
                // Passing false to SetParent keeps the prefab's local layout values under the
                // container.
                instance.transform.SetParent(branchDialogContainer.transform, false);
                branchUIItem = instance.GetComponentInChildren<BranchUIItem>();
                pool.Add(branchUIItem);
            }
            
            // The lambda captures this iteration's dialogBranch, so each button reports its own
            // branch.
            branchUIItem.SetupBranch(dialogBranch, () => { onBranchChosen?.Invoke(dialogBranch.dialogStageIndex, dialogBranch.dialogPreProcessingEnum, dialogBranch.dialogStageFailIndex); });

            if (firstItem == null)
            {
                firstItem = branchUIItem;
            }
            
            poolCount++;
        }

        // Pooled items past this dialog's branches are hidden, so no earlier option shows.
        for (int i = poolCount; i < pool.Count; i++)
        {
            pool[i].gameObject.SetActive(false);
        }
        
        // Needs at least one branch, because firstItem is set only inside the loop.
        firstItem.SetSelected();
    }
}
