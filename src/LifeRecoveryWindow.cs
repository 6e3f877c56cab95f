/*
 * Sells recovery of life or hearts for diamonds, and turns heart shards into hearts at ten shards
 * per heart. The serialized Type picks the product table and the save field used throughout. The
 * flow runs Open to list the products, then OpenConfirm when a product is picked, then BuyDiamond,
 * which opens the result window and calls Open again so the counts refresh. Separately,
 * OpenHeartShard resets a counter, ClickAdd steps it within the shards owned, and RecoveryHeart
 * applies it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

	public class LifeRecoveryWindow : MonoBehaviour {

	    public enum Type
	    {
	        Life,
            Heart
	    }

        [Header("共通")]
        [SerializeField]
        private Type type;
        [SerializeField]
        private Window infoWindow;
        [SerializeField]
        private StrokeLifeNode strokeLifeNodeBase;
        [SerializeField]
        private Text currentText;
        [SerializeField]
        private Text diamondText;
        [SerializeField]
        private Window confirmWindow;
        [SerializeField]
        private Text saleVolumeText;
        [SerializeField]
        private Text diamondPriceText;

	    /// <summary>
	    /// Holds one purchasable pack: the amount granted (life), its diamond price and a label
	    /// shown with it.
	    /// </summary>
	    public class RecoveryProduct
	    {
	        public int id;
	        public int life;
	        public int price;
            public string comment;

	        public RecoveryProduct(int id, int life, int price, string comment)
	        {
	            this.id = id;
	            this.life = life;
	            this.price = price;
	            this.comment = comment;
	        }
	    }

	    /// <summary>
	    /// For example, id 2 grants 40 life for 18 diamonds.
	    /// </summary>
	    public static readonly List<RecoveryProduct> lifeProductList = new List<RecoveryProduct>(new[]
	    {
	        new RecoveryProduct(1, 20, 10, string.Empty),
	        new RecoveryProduct(2, 40, 18, "10%off"),
	        new RecoveryProduct(3, 80, 34, "15%off"),
	        new RecoveryProduct(4, 160, 64, "20%off")
	    });

        public static readonly List<RecoveryProduct> heartProductList = new List<RecoveryProduct>(new[]
	    {
	        new RecoveryProduct(1, 10, 20, string.Empty),
	        new RecoveryProduct(2, 20, 36, "10%off"),
	        new RecoveryProduct(3, 40, 68, "15%off"),
	        new RecoveryProduct(4, 80, 128, "20%off")
	    });

        /// <summary>
        /// Set by OpenConfirm and read by BuyDiamond, so BuyDiamond needs a confirmed product
        /// first.
        /// </summary>
        private RecoveryProduct currentStrokeLifeProduct;

        [SerializeField]
        private LackWindow lackWindow;
        [SerializeField]
        private Window resultWindow;
        [SerializeField]
        private Text beforeText;
        [SerializeField]
        private Text afterText;

        /// <summary>
        /// A pool of cloned nodes that is reused across calls to Open and grows only when the
        /// product list is longer than the pool.
        /// </summary>
        List<StrokeLifeNode> strokeLifeNodeList = new List<StrokeLifeNode>();

        public void Open()
        {
            List<RecoveryProduct> productList = type == Type.Life ? lifeProductList : heartProductList;

            currentText.text = (type == Type.Life ? SaveData.Instance.life : SaveData.Instance.heart).ToString();
            diamondText.text = SaveData.Instance.diamond.ToString();

            // The template is active only while clones are created and initialized. It is hidden
            // again at the end, so only the clones are visible.
            strokeLifeNodeBase.gameObject.SetActive(true);
            for (int i = 0, n = productList.Count; i < n; i++)
            {
                if (strokeLifeNodeList.Count <= i)
                {
                    var strokeLifeNode = Instantiate(strokeLifeNodeBase);
                    strokeLifeNode.transform.SetParent(strokeLifeNodeBase.transform.parent, false);
                    strokeLifeNodeList.Add(strokeLifeNode);
                }

                strokeLifeNodeList[i].Initialize(productList[i]);
                strokeLifeNodeList[i].gameObject.SetActive(true);
            }

            // Hides any extra pooled nodes beyond the current product count.
            for (int i = productList.Count, n = strokeLifeNodeList.Count; i < n; i++)
            {
                strokeLifeNodeList[i].gameObject.SetActive(false);
            }

            strokeLifeNodeBase.gameObject.SetActive(false);
            infoWindow.openFlag = true;
        }

        public void OpenConfirm(RecoveryProduct strokeLifeProduct)
        {
            currentStrokeLifeProduct = strokeLifeProduct;
            saleVolumeText.text = "x" + currentStrokeLifeProduct.life;
            diamondPriceText.text = currentStrokeLifeProduct.price.ToString();
            confirmWindow.openFlag = true;
        }

        public void BuyDiamond()
        {
            // A true result means diamonds are short and the lack window is now open, so nothing
            // is bought.
            if (lackWindow.CheckCurrency(0, currentStrokeLifeProduct.price, 0, 0))
            {
                return;
            }
            // The count before the purchase is captured first so the result window can show the
            // before and after values.
            int before = 0;
            if (type == Type.Life)
            {
                before = SaveData.Instance.life;
            }
            else
            {
                before = SaveData.Instance.heart;
            }
            // The confirm and result windows change only when BuyItem returns true.
            if (BuyManager.BuyItem(type == Type.Life ? BuyManager.Category.StorokeLife : BuyManager.Category.Heart, 0, currentStrokeLifeProduct.life, BuyManager.CurrencyType.Diamond, currentStrokeLifeProduct.price))
            {
                confirmWindow.openFlag = false;
                OpenResult(before);
            }
        }

        private void OpenResult(int before)
        {
            beforeText.text = before.ToString();
            afterText.text = (type == Type.Life ? SaveData.Instance.life : SaveData.Instance.heart).ToString();
            resultWindow.openFlag = true;
            // Reopens the list so the current count and diamond labels show the new values.
            Open();
        }

        const string colorCode = "<color=#FF5C5CFF>";
        [Header("ハートのかけら")]
        [SerializeField]
        private Window heartShardWindow;
        [SerializeField]
        private Text heartShardText;
        [SerializeField]
        private Text heartShardUseText;

        /// <summary>
        /// The number of hearts queued for conversion. Each heart costs 10 shards.
        /// </summary>
        int heartNum = 0;

        public void OpenHeartShard()
        {
            heartNum = 0;
            heartShardText.text = SaveData.Instance.heart.ToString();
            heartShardUseText.text = "0/" + SaveData.Instance.heartShard;
            heartShardWindow.openFlag = true;
        }

        public void ClickAdd(int add)
        {
            // Blocks going below zero, and blocks increases when one more heart would need more
            // shards than are owned. For example, with 25 shards, heartNum goes 0→1→2, but 3 is
            // refused because 30 > 25.
            if ((add < 0 && heartNum == 0) || (add > 0 && (heartNum + 1) * 10 > SaveData.Instance.heartShard))
            {
                return;
            }

            heartNum += add;
            string useShardText = string.Empty;
            string recoveryText = string.Empty;

            // A nonzero selection is wrapped in the colorCode tag. At zero, plain text is shown
            // and no "+" suffix appears.
            if (heartNum > 0)
            {
                useShardText = colorCode + (heartNum * 10) + "</color>";
                recoveryText = colorCode + "+" + heartNum + "</color>";
            }
            else
            {
                useShardText = (heartNum * 10).ToString();
                recoveryText = string.Empty;
            }

            heartShardUseText.text = useShardText  + "/" + SaveData.Instance.heartShard;
            heartShardText.text = SaveData.Instance.heart.ToString() + recoveryText;
        }

        [SerializeField]
        private Window heartShardResultWindow;
        [SerializeField]
        private Text heartShardResultBeforeText;
        [SerializeField]
        private Text heartShardResultAfterText;

        /// <summary>
        /// Does nothing when no hearts are queued. Otherwise it converts heartNum hearts and spends
        /// heartNum×10 shards.
        /// </summary>
        public void RecoveryHeart()
        {
            if (heartNum <= 0)
            {
                return;
            }
            int before = SaveData.Instance.heart;

            SaveData.Instance.heart += heartNum;
            SaveData.Instance.heartShard -= heartNum * 10;

            heartShardResultBeforeText.text = before.ToString();
            heartShardResultAfterText.text = SaveData.Instance.heart.ToString();

            heartShardResultWindow.openFlag = true;

            // Resets heartNum to 0 and refreshes the labels with the new totals.
            OpenHeartShard();
        }


	}
