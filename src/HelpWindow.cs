/*
 * Help pages come from the static HelpList table, which maps each help image id to a category and
 * a 1-based page. Open builds one HelpNode per distinct category, cloning the nodeBase template
 * only when the pool is too small and hiding any spare clones. ClickNode opens the detail window
 * on a category. ClickPrev and ClickNext move a 0-based page index through it. UpdateDetail
 * redraws the page icons from a second pooled template, shows or hides the arrows, and loads the
 * page's sprite from Resources through GetHelpSprite. The 0-based index maps to Help.page by
 * adding 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpWindow : MonoBehaviour
{
	public class Help
	{
		public int imageId;
		public int category;
		public int page;

		public Help(int imageId, int category, int page)
		{
			this.imageId = imageId;
			this.category = category;
			this.page = page;
		}
	}

	/// <summary>
	/// Pages are 1-based and need not be listed in order: image 45 is page 3 of category 1, and
	/// image 46 is the only page of category 15. Every reader filters or sorts this list, so adding
	/// a row is enough to add a page.
	/// </summary>
	public readonly static List<Help> HelpList = new List<Help>
	{
        new Help(01,01,01),
        new Help(02,01,02),
        new Help(03,02,01),
        new Help(04,02,02),
        new Help(05,03,01),
        new Help(06,04,01),
        new Help(07,04,02),
        new Help(08,05,01),
        new Help(09,06,01),
        new Help(10,06,02),
        new Help(11,07,01),
        new Help(12,08,01),
        new Help(13,08,02),
        new Help(14,08,03),
        new Help(15,09,01),
        new Help(16,09,02),
        new Help(17,10,01),
        new Help(18,11,01),
        new Help(19,12,01),
        new Help(20,12,02),
        new Help(21,13,01),
        new Help(22,13,02),
        new Help(23,14,01),
        new Help(24,16,01),
        new Help(25,17,01),
        new Help(26,17,02),
        new Help(27,17,03),
        new Help(28,18,01),
        new Help(29,19,01),
        new Help(30,19,02),
        new Help(31,19,03),
        new Help(32,19,04),
        new Help(33,20,01),
        new Help(34,20,02),
        new Help(35,21,01),
        new Help(36,21,02),
        new Help(37,21,03),
        new Help(38,21,04),
        new Help(39,21,05),
        new Help(40,21,06),
        new Help(41,21,07),
        new Help(42,21,08),
        new Help(43,21,09),
        new Help(44,21,10),
        new Help(45,01,03),
        new Help(46,15,01),
	};

	[SerializeField]
	private Window listWindow = null;

	[SerializeField]
	private HelpNode nodeBase = null;

	[SerializeField]
	private Window detailWindow = null;

	[SerializeField]
	private Image detailImage = null;

	[SerializeField]
	private Image pageIconBase = null;

	[SerializeField]
	private GameObject prevButton = null;

	[SerializeField]
	private GameObject nextButton = null;

	[SerializeField]
	private Color selectColor = Color.white;

	[SerializeField]
	private Color otherColor = Color.white;

	/// <summary>
	/// Clones of nodeBase, reused by index across Open calls; spare clones are hidden, never
	/// destroyed.
	/// </summary>
	private List<HelpNode> nodeList = new List<HelpNode>();

	/// <summary>
	/// Page count of currentCategory, set by ClickNode and used as the upper bound for paging and
	/// icons.
	/// </summary>
	private int currentHelpNum = 0;

	private int currentCategory = 0;

	/// <summary>
	/// 0-based, unlike Help.page.
	/// </summary>
	private int currentPage = 0;

	/// <summary>
	/// Pooled clones of pageIconBase, reused by index the same way as nodeList.
	/// </summary>
	private List<Image> pageIconList = new List<Image>();

	/// <summary>
	/// Linear search that returns the first entry matching both values, or null when none does.
	/// </summary>
	public static Help GetHelp(int category, int page)
	{
		for (int i = 0, max = HelpList.Count; i < max; i++)
		{
			if (HelpList[i].category == category && HelpList[i].page == page)
			{
				return HelpList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Distinct categories in ascending order, so 15 lands between 14 and 16 even though it is
	/// listed last.
	/// </summary>
	public static List<int> GetHelpCategory()
	{
		List<int> ret = new List<int>();
		for (int i = 0, max = HelpList.Count; i < max; i++)
		{
			if (!ret.Contains(HelpList[i].category))
			{
				ret.Add(HelpList[i].category);
			}
		}
		ret.Sort();
		return ret;
	}

	public static List<Help> GetHelpListFromCategory(int category)
	{
		List<Help> ret = new List<Help>();
		for (int i = 0, max = HelpList.Count; i < max; i++)
		{
			if (HelpList[i].category == category)
			{
				ret.Add(HelpList[i]);
			}
		}
		// Orders by page, then by imageId, so rows that share a page still come out in a fixed
		// order.
		ret.Sort((a, b) =>
		{
			if (a.page < b.page)
			{
				return -1;
			}
			else if (a.page > b.page)
			{
				return 1;
			}
			if (a.imageId < b.imageId)
			{
				return -1;
			}
			else if (a.imageId > b.imageId)
			{
				return 1;
			}
			return 0;
		});
		return ret;
	}

	public void Open()
	{
		List<int> helpCategoryList = GetHelpCategory();
		// The template is made active before cloning because Instantiate copies its active state,
		// then deactivated at the end so only the clones are visible.
		nodeBase.gameObject.SetActive(true);
		for (int i = 0, max = helpCategoryList.Count; i < max; i++)
		{
			if (nodeList.Count <= i)
			{
				HelpNode newNode = Instantiate(nodeBase);
				// worldPositionStays false keeps the template's local layout under the shared
				// parent.
				newNode.transform.SetParent(nodeBase.transform.parent, false);
				nodeList.Add(newNode);
			}
			nodeList[i].Initialize(helpCategoryList[i]);
			nodeList[i].gameObject.SetActive(true);
		}
		// Hides clones left over from an earlier Open that had more categories.
		for (int i = helpCategoryList.Count, max = nodeList.Count; i < max; i++)
		{
			nodeList[i].gameObject.SetActive(false);
		}
		nodeBase.gameObject.SetActive(false);

		listWindow.openFlag = true;
	}

	/// <summary>
	/// Starts at page index 0 with currentHelpNum set to the category's page count; category 1, for
	/// example, gives 3. HouseMenuWindow also calls this directly, without Open.
	/// </summary>
	public void ClickNode(int category)
	{
		currentCategory = category;
		List<Help> helpList = GetHelpListFromCategory(category);
		currentHelpNum = helpList.Count;
		currentPage = 0;
		UpdateDetail();
		detailWindow.openFlag = true;
	}

	public void ClickPrev()
	{
		// Index 0 is the first page, so there is nothing before it.
		if (currentPage <= 0)
		{
			return;
		}
		currentPage--;
		UpdateDetail();
	}

	public void ClickNext()
	{
		// The last index is currentHelpNum - 1; with 3 pages, index 2 is the end.
		if (currentPage >= (currentHelpNum - 1))
		{
			return;
		}
		currentPage++;
		UpdateDetail();
	}

	private void UpdateDetail()
	{
		// Uses the same activate, clone, deactivate sequence as Open, this time for the page
		// icons.
		pageIconBase.gameObject.SetActive(true);
		for (int i = 0, max = currentHelpNum; i < max; i++)
		{
			if (pageIconList.Count <= i)
			{
				Image newIcon = Instantiate(pageIconBase);
				newIcon.transform.SetParent(pageIconBase.transform.parent, false);
				pageIconList.Add(newIcon);
			}
			// Only the icon at currentPage gets selectColor.
			pageIconList[i].color = (i == currentPage) ? selectColor : otherColor;
			pageIconList[i].gameObject.SetActive(true);
		}
		for (int i = currentHelpNum, max = pageIconList.Count; i < max; i++)
		{
			pageIconList[i].gameObject.SetActive(false);
		}
		pageIconBase.gameObject.SetActive(false);

		// Moves the next button's parent to the end of its sibling order, which in uGUI puts it
		// last in drawing and layout.
		nextButton.transform.parent.SetAsLastSibling();
		// The arrows are visible exactly when ClickPrev or ClickNext would move.
		prevButton.SetActive(currentPage > 0);
		nextButton.SetActive(currentPage < (currentHelpNum - 1));
		// Adds 1 to turn the index into Help.page, and reads the language flag from SaveData on
		// every redraw.
		Help mstHelp = GetHelp(currentCategory, currentPage + 1);
		detailImage.sprite = GetHelpSprite(mstHelp.imageId, SaveData.Instance.japanese);
	}

	public static Sprite GetHelpSprite(int id, bool isJapanese)
	{
		// For example, id 3 in Japanese gives "Help/jp/help_3_jp"; the id is not zero-padded.
		string name = "help_" + id.ToString();
		string folder = string.Empty;
		if (isJapanese)
		{
			name += "_jp";
			folder = "jp/";
		}
		else
		{
			name += "_en";
			folder = "en/";
		}
		string path = "Help/" + folder + name;
		return Resources.Load<Sprite>(path);
	}
}
