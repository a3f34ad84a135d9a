/*
 * Base price data: a real price, a currency code string and an in-game money amount.
 */
using UnityEngine;

public class BankPrice {
	public const string CURRENCY_USD = "USD";
	public const string CURRENCY_RUR = "RUR";
	public const string CURRENCY_UAH = "UAH";

	public int realPrice;
	public string realCurrency;
	public int gameMoney;
}
