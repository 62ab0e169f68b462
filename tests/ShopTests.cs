/*
 * Walks one new player, starting with 10 money and no props, through the shop. A recharge through
 * MM billing first fails and then succeeds once AndroidJavaObject.mmOrdersPaid is set. One fruit
 * is bought and another refused for lack of money, then the tabs, scrolling and the way back are
 * checked.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void Shop_RechargesThroughMMBillingBuysFruitWithMoneyTabsAndScrolls()
    {
        Play.NewPlayer("Max");
        PlayerPrefs.SetInt("Money", 10);
        PlayerPrefs.SetInt("Prop", 0);
        Play.Load("test_chapters");
        Play.Click("ShopButton");
        Play.Frames(2);
        Assert.Equal("test_Shop", Engine.loadedScene);
        Assert.Equal("10", Play.Text("Money"));

        // The billing order is written to the console, so the output is captured to check the call
        // made.
        string output = Play.Output(() =>
        {
            Play.Click("Recharge2");
            Assert.Equal("10点券", Play.Text("BuyDescription"));
            Play.Click("BuyButton");
            Play.Frames(1);
        });
        Assert.Contains("payWrapperMM.Unity_Order(1)", output);
        Assert.Equal("购买失败", Play.Text("Prompt"));
        Assert.Equal(10, PlayerPrefs.GetInt("Money"));
        // The flag pays only this one click's order, and 10 money plus the 10 bought gives 20.
        AndroidJavaObject.mmOrdersPaid = true;
        Play.Click("BuyButton");
        AndroidJavaObject.mmOrdersPaid = false;
        Play.Frames(1);
        Assert.Equal("购买成功", Play.Text("Prompt"));
        Assert.Equal("20", Play.Text("Money"));

        Play.Click("Fruit1");
        Assert.Equal("一个奇异果实", Play.Text("BuyDescription"));
        Play.Click("BuyButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Prop"));
        // Fruit1 took 10 of the 20, then Fruit3 is refused and Prop stays at 1.
        Assert.Equal("10", Play.Text("Money"));
        Play.Click("Fruit3");
        Play.Click("BuyButton");
        Assert.Equal("点券不足,是否充值?", Play.Text("BuyTitle"));
        Assert.Equal("购买失败", Play.Text("Prompt"));
        Assert.Equal(1, PlayerPrefs.GetInt("Prop"));
        // After a refused buy, the same button closes the panel.
        Play.Click("BuyButton");
        Assert.Null(GameObject.Find("BuyPanel"));

        Play.Click("TabFruit");
        Assert.Equal("3", Play.Get<UISprite>("TabFruit").spriteName);
        Assert.Equal("4", Play.Get<UISprite>("TabRecharge").spriteName);
        float x = Play.Find("FruitList").transform.localPosition.x;
        Play.Click("RightButton");
        Assert.Equal(x + 150, Play.Find("FruitList").transform.localPosition.x);
        Play.Click("BackButton");
        Assert.Equal("test_chapters", Engine.loadedScene);
    }
}
