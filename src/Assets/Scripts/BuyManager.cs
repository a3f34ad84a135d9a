/*
 * Runs the purchase of one item from a shop in two steps. confirmBuy checks bag space and money,
 * stores the pending purchase in fields and shows a confirmation dialog. buyConfirmed, called
 * afterwards, sends the buy request, takes the money off locally (trading real money for game
 * money when there isn't enough game money), lowers the per-shop stock count and moves between
 * screens. buyConfirmed reads currentShop, so confirmBuy must succeed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BuyManager
{
    static readonly BuyManager instance = new BuyManager();

    Shop currentShop;
    PacketThingType currentType;
    bool currentWear;
    bool currentPrevScreen;
    Action buyConfirmedAction;

    //< typeId, < locationId, count > >
    Dictionary<int, Dictionary<int, int>> locationRules = new Dictionary<int, Dictionary<int, int>>();

    public BuyManager()
    {
    }

    public static BuyManager Instance
    {
        get { return instance; }
    }

    private Dictionary<int, int> getLocationRule(int typeId)
    {
        Dictionary<int, int> locationRule;

        if (!locationRules.TryGetValue(typeId, out locationRule))
        {
            locationRule = new Dictionary<int, int>();
            locationRules[typeId] = locationRule;
        }

        return locationRule;
    }

    public void addCount(int typeId, int locationId, int count)
    {
        Dictionary<int, int> locationRule = getLocationRule(typeId);
        locationRule[locationId] = count;
    }

    /// <summary>
    /// Returns -1 when the type has no rule. When the type has a rule but this location has none,
    /// TryGetValue sets count to 0, so the result is 0 rather than -1.
    /// </summary>
    public int getCount(int typeId, int locationId)
    {
        int count = -1;
        Dictionary<int, int> locationRule;
        if (locationRules.TryGetValue(typeId, out locationRule))
        {
            locationRule.TryGetValue(locationId, out count);
        }
        return count;
    }

    /// <summary>
    /// Decrements and stores the count only while it is above 0. Returns -1 when the type has no
    /// rule, and 0 when the location has no entry or is already at 0.
    /// </summary>
    private int decrementCount(int typeId, int locationId)
    {
        int count = -1;
        Dictionary<int, int> locationRule;
        if (locationRules.TryGetValue(typeId, out locationRule))
        {
            if (locationRule.TryGetValue(locationId, out count) && count > 0)
            {
                count--;
                locationRule[locationId] = count;
            }
        }
        return count;
    }

    public void confirmBuy(Shop shop, PacketThingType type, bool wear, bool prevScreen, Action buyConfirmedAction, Action bagAction)
    {
        CharacterState charState = CharacterState.Instance;

        if (charState.bagCount >= charState.bagCapacity)
        {
            ScreenMsgBox.showNotEnoughSpaceDialog(bagAction);
            return;
        }

        int priceBuyReal = shop.priceBuyReal(type);
        int priceBuyGame = shop.priceBuyGame(type);

        UserState userState = UserState.Instance;
        // Real money counts toward a game-money price at ExchangeRate. For example, with a rate of
        // 10, 30 game and 5 real, a 70 game price passes because 70 <= 30 + 5 * 10.
        if (priceBuyGame > userState.MoneyGame + userState.MoneyReal * ExchangeRate || priceBuyReal > userState.MoneyReal)
        {
            ScreenMsgBox.showNotEnoughMoneyDialog();
            return;
        }

        currentShop = shop;
        currentType = type;
        currentWear = wear;
        currentPrevScreen = prevScreen;
        this.buyConfirmedAction = buyConfirmedAction;

        // Uses the exchange dialog only when game money alone is too little but game money plus
        // real money converted at the rate is enough.
        if (priceBuyGame > userState.MoneyGame && priceBuyGame <= (userState.MoneyGame + userState.MoneyReal * ExchangeRate))
        {
            // Rounds up to whole real units. With the numbers above, (70 - 30) / 10 = 4 real.
            int realToExchange = (int)Math.Ceiling(((double)(priceBuyGame - userState.MoneyGame)) / ExchangeRate);
            ScreenMsgBox.showThingBuyWithExchangeDialog(shop, type, realToExchange);
        }
        else
        {
            ScreenMsgBox.showThingBuyDialog(shop, type);
        }
    }

    public void buyConfirmed()
    {
        int shopId = currentShop.packet.shopId;

        NetworkManagerAsync.instance.sendThingBuy(shopId, currentType.typeId, 1, currentWear);

        int priceBuyReal = currentShop.priceBuyReal(currentType);
        int priceBuyGame = currentShop.priceBuyGame(currentType);

        UserState userState = UserState.Instance;
        // Exchange branch, continuing the example: MoneyReal goes from 5 to 1 and MoneyGame
        // becomes 30 + 40 - 70 = 0. Any rounding surplus stays in game money.
        if (priceBuyGame > userState.MoneyGame)
        {
            int realToExchange = (int)Math.Ceiling(((double)(priceBuyGame - userState.MoneyGame)) / ExchangeRate);
            userState.MoneyReal -= realToExchange;
            userState.MoneyGame += realToExchange * ExchangeRate - priceBuyGame;
        }
        else
        {
            userState.minusMoney(priceBuyReal, priceBuyGame);
        }

        ScreenParent.updateMoney();

        // A count that reaches exactly 0 removes the type from that shop's stock.
        int newCount = decrementCount(currentType.typeId, shopId);
        if (newCount == 0)
        {
            ShopManager.Instance.removeThingType(shopId, currentType.typeId);
        }

        // If this shop's compass pointers include the type just bought, the location screen is
        // shown instead of the previous screen.
        List<int> pointerTypeIds = Compass.Instance.getPointerIdsByType(shopId, PacketCompassPointer.Type.SHOP);

        if (pointerTypeIds.Contains(currentType.typeId))
        {
            ScreenLocation.Instance.show(ScreenManager.Instance);
        }
        else if (currentPrevScreen)
        {
            ScreenManager.Instance.showPreviousScreen();
        }

        ScreenMsgBox.showThingBoughtDialog(currentShop, currentType);

        if (buyConfirmedAction != null)
        {
            buyConfirmedAction();
        }

        // Clears the pending purchase so the next buy starts from confirmBuy.
        currentShop = null;
        currentType = null;
        currentWear = false;
        currentPrevScreen = false;
        buyConfirmedAction = null;
    }

    public int ExchangeRate { get; set; }
}
