/*
 * Shows one recovery product's life amount, price and comment, and on click passes that same
 * product to the recovery window's confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class StrokeLifeNode : MonoBehaviour
{
	[SerializeField]
	private LifeRecoveryWindow strokeLifeWindow;

	[SerializeField]
	private Text volumeText;

	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Text commentText;

	private LifeRecoveryWindow.RecoveryProduct strokeLifeProduct;

	public void Initialize(LifeRecoveryWindow.RecoveryProduct strokeLifeProduct)
	{
		this.strokeLifeProduct = strokeLifeProduct;

		// Amount and price both get an "x" prefix, so a life of 5 shows "x5".
		volumeText.text = "x" + strokeLifeProduct.life;
		priceText.text = "x" + strokeLifeProduct.price;
		commentText.text = strokeLifeProduct.comment.ToString();
	}

	public void Click()
	{
		strokeLifeWindow.OpenConfirm(strokeLifeProduct);
	}
}
