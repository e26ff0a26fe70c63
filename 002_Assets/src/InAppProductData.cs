/*
 * Holds one store product's ID, name, price and description, which are read-only after
 * construction, plus a promo flag derived from the description. Package keeps one of these and
 * prefers its name, price and description over its own inspector defaults.
 */
using System;

using UnityEngine;

public class InAppProductData
{
	private string _stringProductId;
	private string _stringName;
	private string _stringPrice;
	private string _stringDescription;

	private bool _bool_isInPromo;

	public InAppProductData(string pProductID, string pName, string pPrice, string pDescription)
	{
		this._stringProductId = pProductID;
		this._stringName = pName;
		this._stringPrice = pPrice;
		this._stringDescription = pDescription;

		// A description starting with '#' marks a promo, so "#Sale" gives true. The '#' stays in
		// Description. A null description throws here because StartsWith is called on it.
		this._bool_isInPromo = this._stringDescription.StartsWith("#");
	}

	////////////////PROPERTIES
	public string ProductID
	{
		get { return this._stringProductId; }
	}
	public string Name
	{
		get { return this._stringName; }
	}
	public string Price
	{
		get { return this._stringPrice; }
	}
	public string Description
	{
		get { return this._stringDescription; }
	}
	public bool IsInPromo
	{
		get { return _bool_isInPromo; }
	}

	public override string ToString()
	{
		return string.Format("[InAppProductData: ProductID={0}, Name={1}, Price={2}, Description={3}, IsInPromo={4}]", new object[]{ ProductID, Name, Price, Description, IsInPromo });
	}
}
