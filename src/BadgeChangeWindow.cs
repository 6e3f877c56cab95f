/*
 * Fills a pooled list of badge nodes, one per achievement in AchieveManager.AchieveList. The
 * parameterless Open shows the local player's badges, locked according to saved achievement steps.
 * The profile overload shows a friend's badges the same way and marks the friend's chosen badge.
 * Both overloads reuse node copies cloned from the nodeBase template, grow the pool only when the
 * list is longer than it, and hide surplus nodes. ClickNode stores the chosen badge id in
 * SaveData, refreshes each node's selection mark and raises changeAction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BadgeChangeWindow:MonoBehaviour
{
    [SerializeField] private Window listWindow;
    [SerializeField] private Text titleText;
    [SerializeField] private BadgeChangeNode nodeBase;
    [SerializeField] private UnityEvent changeAction;

    /// <summary>
    /// Pool of node copies, index-aligned with AchieveList. It grows but never shrinks, so entries
    /// past the list count are hidden instead of destroyed.
    /// </summary>
    private readonly List<BadgeChangeNode> nodeList = new List<BadgeChangeNode>();
    
    public void Open()
    {
        titleText.text = Localization.GetText("t162");
        
        // The template is active while cloning so its copies start active, and it is hidden again
        // at the end so only the copies show.
        nodeBase.gameObject.SetActive(true);
        var list = AchieveManager.AchieveList;
        for (var i = 0; i < list.Count; i++)
        {
            if (nodeList.Count <= i)
            {
                //作成
                var node = Instantiate(nodeBase);
                // Passing false keeps the clone's local layout when it is reparented next to the
                // template.
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            
            var step = SaveData.Instance.GetAchieveStep(list[i].achieveType);
            // The second argument is true when the achievement's required step is above the saved
            // step: required 3 with saved 2 gives true, while 3 with 3 gives false.
            nodeList[i].InitializeUser(list[i].id, list[i].step > step);
            
            nodeList[i].gameObject.SetActive(true);
        }
        for (int i = list.Count, n = nodeList.Count; i < n; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);
        
        listWindow.openFlag = true;
    }

    public void ClickNode(int id)
    {
        // Clicking the badge that is already selected does nothing, so changeAction fires only on
        // a real change.
        if (SaveData.Instance.selectBadge == id) return;
        
        SaveData.Instance.selectBadge = id;
        
        for (int i = 0, n = nodeList.Count; i < n; i++)
        {
            nodeList[i].SetSelect(nodeList[i].id == id);
        }
        
        if(changeAction!=null) changeAction.Invoke();
    }

    public void Open(FriendWindow.TblUserProfileDto profile)
    {
        titleText.text = Localization.GetText("t198");
        
        nodeBase.gameObject.SetActive(true);
        var list = AchieveManager.AchieveList;
        for (var i = 0; i < list.Count; i++)
        {
            if (nodeList.Count <= i)
            {
                //作成
                var node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            
            var step = profile.GetAchieveStep(list[i].achieveType);
            // Uses the same lock test as the user view but reads steps from the friend's profile.
            // The third argument marks the friend's selected badge.
            nodeList[i].InitializeFriend(list[i].id, list[i].step > step, profile.badge_select == list[i].id);
            
            nodeList[i].gameObject.SetActive(true);
        }
        for (int i = list.Count, n = nodeList.Count; i < n; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);
        
        listWindow.openFlag = true;
    }
}
