/*
 * Shows a catalogue of buildings for one category at a time, split into type tabs, with a detail
 * panel for a single building. ClickCategory and type-tab clicks change the shared category and
 * type fields and then call Open. Open highlights the category frame and calls CreateIcon.
 * CreateIcon first rebuilds the type tabs, which may replace an unavailable type, and only then
 * lists the buildings of the resulting category and type. Both lists reuse pooled clones of a
 * hidden template, and ClickInfo fills and opens the detail panel from one building record.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class CollectionWindow : MonoBehaviour
{
	[Header("リスト")]
	[SerializeField] Window listWindow;
	[SerializeField] Image[] catagoryFrameImages;
	[SerializeField] Color frameOnColor = Color.white;
	[SerializeField] Color frameOffColor = Color.white;
	[SerializeField] CollectionNode nodeBase;
	List<CollectionNode> nodeList = new List<CollectionNode>();
	/// <summary>
	/// Current category; its integer value is also the index of the highlighted frame in
	/// catagoryFrameImages.
	/// </summary>
	MstData.BuildingCategory category;
	/// <summary>
	/// Selected type tab; reset to Normal on every category change, and replaced by the lowest
	/// available type when the category has no building of this type.
	/// </summary>
	int type = (int)MstData.BuildingType.Normal;
	[SerializeField] InventoryTypeNode typeNodeBase;
	List<InventoryTypeNode> typeNodeList = new List<InventoryTypeNode>();

	[Header("詳細")]
	[SerializeField] Window detailWindow;
	[SerializeField] Text detailNameText;
	[SerializeField] Image detailIconImage;
	[SerializeField] GameObject[] detailRares;
	[SerializeField] GameObject detailCharmObject;
	[SerializeField] Text detailCharmText;
	[SerializeField] Image detailElementImage;
	[SerializeField] Image[] currencyImages;
	[SerializeField] Text priceText;

	MstBuilding mstBuilding;


	public void Open()
	{
		for (int i = 0, n = catagoryFrameImages.Length; i < n; i++)
		{
			// Frame i is lit only when i equals the category's integer value: category 2 lights
			// the third frame and dims all others.
			catagoryFrameImages[i].color = (int)category == i ? frameOnColor : frameOffColor;
		}
			
		CreateIcon();
		listWindow.openFlag = true;
	}


	/// <summary>
	/// Builds one tab per distinct building type found in the category. checkFunc, when given,
	/// removes every building for which it returns true before types are collected.
	/// </summary>
	void CreateTypeNode(MstData.BuildingCategory category, Func<MstBuilding, bool> checkFunc = null)
	{
		List<MstBuilding> mstBuildingList = MstData.GetMstBuildingFromCategory(category);

		if (checkFunc != null)
		{
			// Iterates backwards so RemoveAt does not shift entries that have not been visited
			// yet.
			for (int i = mstBuildingList.Count - 1; i >= 0; i--)
			{
				if (checkFunc(mstBuildingList[i]))
				{
					mstBuildingList.RemoveAt(i);
				}
			}
		}

		List<int> typeList = new List<int>();

		for (int i = 0, n = mstBuildingList.Count; i < n; i++)
		{
			if (!typeList.Contains(mstBuildingList[i].type))
			{
				typeList.Add(mstBuildingList[i].type);
			}
		}

		// Sorted ascending, so tabs appear in type order and typeList[0] is the smallest type
		// present.
		typeList.Sort();

		if (!typeList.Contains(type))
		{
			type = typeList[0];
		}

		// The template is shown only while cloning so copies start active, then hidden again so it
		// never appears as a tab itself.
		typeNodeBase.gameObject.SetActive(true);
		for (int i = 0, n = typeList.Count; i < n; i++)
		{
			// A clone is created only when the pool is shorter than needed, and its click callback
			// is wired once at that point; existing clones are just reinitialised.
			if (typeNodeList.Count <= i)
			{
				InventoryTypeNode typeNode = Instantiate(typeNodeBase);
				typeNode.transform.SetParent(typeNodeBase.transform.parent, false);
				typeNode.clickAction = ClickTypeNode;
				typeNodeList.Add(typeNode);
			}

			// The category value is passed plus one; the last argument marks the tab that matches
			// the selected type.
			typeNodeList[i].Initialize((int)category + 1, typeList[i], typeList[i] == type);
			typeNodeList[i].gameObject.SetActive(true);
		}

		// Pooled tabs beyond the current type count are hidden rather than destroyed, so a later
		// category can reuse them.
		for (int i = typeList.Count, n = typeNodeList.Count; i < n; i++)
		{
			typeNodeList[i].gameObject.SetActive(false);
		}

		typeNodeBase.gameObject.SetActive(false);
	}


	void ClickTypeNode(int type)
	{
		// Clicking the tab that is already selected does nothing, which avoids a full rebuild.
		if (this.type == type)
		{
			return;
		}

		this.type = type;
		Open();
	}


	public void ClickCategory(int category)
	{
		this.category = (MstData.BuildingCategory)category;
		type = (int)MstData.BuildingType.Normal;
		Open();
	}


	public void CreateIcon()
	{
		// Must run before the query below, because it may replace type, which that query uses.
		CreateTypeNode(category);
		List<MstBuilding> mstBuildingList = MstData.GetMstBuildingFromCategoryAndType(category, type);
		// Orders the buildings by ascending id, so the list does not depend on the order the data
		// returns them in.
		mstBuildingList.Sort((a, b) => {
			if (a.id < b.id)
			{
				return -1;
			}
			else if (a.id > b.id)
			{
				return 1;
			}

			return 0;
		});
		int i = 0;

		nodeBase.gameObject.SetActive(true);
		for (int j = 0, n = mstBuildingList.Count; j < n; j++)
		{
			if (nodeList.Count <= i)
			{
				CollectionNode node = Instantiate(nodeBase);
				node.transform.SetParent(nodeBase.transform.parent, false);
				nodeList.Add(node);
			}

			nodeList[i].Initialize(mstBuildingList[j]);
			nodeList[i].gameObject.SetActive(true);
			i++;
		}
		// Hides leftover pooled entries from an earlier, longer list.
		for (int j = i, n = nodeList.Count; j < n; j++)
		{
			nodeList[j].gameObject.SetActive(false);
		}

		nodeBase.gameObject.SetActive(false);
	}


	public void ClickInfo(MstBuilding mstBuilding)
	{
		this.mstBuilding = mstBuilding;

		detailNameText.text = Localization.GetText(mstBuilding.name);
		detailIconImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);

		// Rarity marks fill from the left: rare 3 shows the first three marks and hides the rest.
		for (int i = 0, n = detailRares.Length; i < n; i++)
		{
			detailRares[i].SetActive(mstBuilding.rare > i);
		}

		detailCharmObject.SetActive(mstBuilding.charm > 0);

		// With zero charm the object is hidden and its text is left unchanged.
		if (mstBuilding.charm > 0)
		{
			detailCharmText.text = mstBuilding.charm.ToString();
		}

		detailElementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);

		Sprite sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon((BuyManager.CurrencyType)mstBuilding.moneyType);

		// Every currency image gets the same sprite, the one for the building's money type.
		for (int i = 0, n = currencyImages.Length; i < n; i++)
		{
			currencyImages[i].sprite = sprite;
		}

		priceText.text = mstBuilding.money.ToString();

		detailWindow.openFlag = true;
	}
}
