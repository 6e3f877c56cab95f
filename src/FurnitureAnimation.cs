/*
 * Holds a furniture prefab's Animator, SortingGroup and child sprite renderers, so
 * FurnitureManager can hand them to StationaryMove and play named states.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;

public class FurnitureAnimation : MonoBehaviour {

    [SerializeField]
    Animator animator;

    [SerializeField]
    SortingGroup sortingGroup;

    [SerializeField]
    List<SpriteRenderer> spriteRendererList = new List<SpriteRenderer>();

    /// <summary>
    /// Fills the references in the editor, inactive children included; the renderer list is
    /// appended to, not replaced.
    /// </summary>
    private void Reset() {
        animator = GetComponentInChildren<Animator>(true);
        spriteRendererList.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
        sortingGroup = GetComponentInChildren<SortingGroup>(true);
    }

    public List<SpriteRenderer> GetSpriteRendererList() {
        return spriteRendererList;
    }

    public Animator GetAnimator() {
        return animator;
    }

    public SortingGroup GetSortingGroup() {
        return sortingGroup;
    }

    /// <summary>
    /// Does nothing when there is no animator or the state name is null or empty.
    /// </summary>
    public void PlayAnimation(string state) {
        if (animator != null && !string.IsNullOrEmpty(state)) {
            animator.Play(state);
        }
    }
}
