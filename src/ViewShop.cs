/*
 * Runs a local shop whose Products enum values are also the prices. Each Buy* method records the
 * chosen product and opens the confirm popup with its price. Buy subtracts that price from the
 * dollas field when it's affordable and then clears the choice. The four info panels each open
 * with a shared overlay and close it again.
 */
using UnityEngine;
using Chocolate;

public class ViewShop : View 
{
	/// <summary>
	/// Casting a member to int gives its price; none is 0.
	/// </summary>
	public enum Products
	{
		boost = 2500,
		slowMo = 3500,
		superTipler = 5000,
		none = 0
	}
    public ViewController viewController;
	public int dollas = 0;
	public UILabel dollaLabel;
	public GameObject dollaShop;
	public GameObject infoOneRoot;
	public GameObject infoTwoRoot;
	public GameObject infoThreeRoot;
	public GameObject infoFourRoot;
	public GameObject overlay;
	public GameObject confirmPopup;
	public UILabel priceLabel;
	public Products currentProduct;

	public override void Show()
	{
		base.Show();
		// Show clears any earlier choice and refreshes the label from this component's own dollas
		// field.
		currentProduct = Products.none;
		dollaLabel.text = dollas.ToString();
		
	}
	public override void Hide()
	{
		base.Hide();
	
	}

	public void BackToMenu()
	{
		// Passing true makes ViewController turn the blur off on the way back.
		viewController.ToMenu(true);
	}

	public void OpenPopup(int price)
	{
		confirmPopup.SetActive(true);
		priceLabel.text = price.ToString();
	}

	public void ClosePopup()
	{
		confirmPopup.SetActive(false);
	}

	public void BuyBoost()
	{
		currentProduct = Products.boost;
		OpenPopup((int)Products.boost);
	}

	public void BuySlowMo()
	{
		currentProduct = Products.slowMo;
		OpenPopup((int)Products.slowMo);
	}

	public void BuySuperTipler()
	{
		currentProduct = Products.superTipler;
		OpenPopup((int)Products.superTipler);
	}

	public void Buy()
	{
		DebugOnly.Log("Price: " + ((int)currentProduct).ToString());
		// With 3000 dollas, slowMo costs 3500 and leaves -500, so the purchase is refused. boost
		// costs 2500 and leaves 500, so it goes through.
		if(dollas - ((int)currentProduct) >= 0)
		{
			DebugOnly.Log("can buy");
			dollas -= (int) currentProduct;
			dollaLabel.text = dollas.ToString();
		}
		else
		{
			DebugOnly.Log("cannot buy");
		}
		// The choice is cleared whether or not the purchase went through. A Buy with none selected
		// subtracts 0.
		currentProduct = Products.none;
	}

	public void InfoOne()
	{
		infoOneRoot.SetActive(true);
		// The overlay is shared by all four panels, and each Close method turns it off.
		overlay.SetActive(true);
	}

	public void CloseInfoOne()
	{
		infoOneRoot.SetActive(false);
		overlay.SetActive(false);
	}

	public void InfoTwo()
	{
		infoTwoRoot.SetActive(true);
		overlay.SetActive(true);
	}

	public void CloseInfoTwo()
	{
		infoTwoRoot.SetActive(false);
		overlay.SetActive(false);
	}

	public void InfoThree()
	{
		infoThreeRoot.SetActive(true);
		overlay.SetActive(true);
	}

	public void CloseInfoThree()
	{
		infoThreeRoot.SetActive(false);
		overlay.SetActive(false);
	}

	public void InfoFour()
	{
		infoFourRoot.SetActive(true);
		overlay.SetActive(true);
	}

	public void CloseInfoFour()
	{
		infoFourRoot.SetActive(false);
		overlay.SetActive(false);
	}
}
