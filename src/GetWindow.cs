/*
 * Opens a window listing obtained items, one GetNode per entry, reusing rows cloned from a
 * template and hiding any extra rows. Closing the window also records the GoodLuck tutorial phase.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetWindow : MonoBehaviour
{
    [SerializeField]
    private Window window;

    [SerializeField]
    private GetNode getNodeBase;
    private List<GetNode> getNodeList = new List<GetNode>();

    public void Open(params BuyManager.Item[] data)
    {
        getNodeBase.gameObject.SetActive(true);
        for (int i = 0, max = data.Length; i < max; i++)
        {
            if (getNodeList.Count <= i)
            {
                GetNode node = Instantiate(getNodeBase);
                node.transform.SetParent(getNodeBase.transform.parent, false);
                getNodeList.Add(node);
            }

            getNodeList[i].Initialize(data[i]);
            getNodeList[i].gameObject.SetActive(true);
        }
        // Hides leftover rows from an earlier, longer call; for example, with 2 items and 4 pooled
        // rows, rows 2 and 3 are hidden.
        for (int i = data.Length, max = getNodeList.Count; i < max; i++)
        {
            getNodeList[i].gameObject.SetActive(false);
        }
        getNodeBase.gameObject.SetActive(false);

        window.openFlag = true;
    }

    public void Close()
    {
        window.openFlag = false;

        MainTutorial.SetData(MainTutorial.Phase.GoodLuck);
    }
}
