// Go Pro and the store, question, rate-us and small screens
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class paiementtests : app
{
    [Fact]
    public void go_pro_shows_prices_an_unpaid_purchase_changes_nothing_and_a_paid_one_makes_pro()
    {
        guest();
        run("tap menumanager changetab 2", "wait 1", "tap screensettings clickpro", "wait 1");
        // The store stub supplies the prices; the test fixes the shown charge, the discounts and
        // the three per-period prices.
        Assert.Equal("1 month\n<b>$9.99</b>", text("tmpcharge1month"));
        Assert.Equal("33%", text("objdiscount3month"));
        Assert.Equal("58%", text("objdiscount12month"));
        Assert.Equal(new[] { "$2.30", "$1.53", "$0.96" }, new[] { text("tmpprice1month"), text("tmpprice3month"), text("tmpprice12month") });
        // A purchase whose product was not marked paid leaves the player without pro.
        run("tap Canvasgopro(Clone) clickbuy 0", "wait 1");
        Assert.False(PlayerPrefs.HasKey("101profitness"));
        run("tap Canvasgopro(Clone) clickterms");
        Assert.True(shown("screenterms"));
        run("tap Canvasgopro(Clone) clickclose", "wait 1");
        // Closing Go Pro brings up a closing offer whose text contains $4.99.
        Assert.Contains("$4.99", text("tmp"));
        // Once this product is marked paid, buying the closing offer makes the player pro, leaves
        // no bonus to apply, stays in the main scene and does not show the big offer.
        UnityPurchasing.markpaid("fitness101protwomonths");
        run("tap Canvasclosepaiement(Clone) gobuy", "wait 1");
        Assert.True(PlayerPrefs.HasKey("101profitness"));
        Assert.Equal(0, PlayerPrefs.GetInt("101fitness_bonus_to_apply"));
        Assert.Equal("main", Engine.scene);
        Assert.False(shown("Canvasbigoffer(Clone)"));
        // With pro removed, pro must be back after Go Pro is opened and 6 seconds pass. The order
        // info must then match GPA.0000-digits/true/digits, and Go Pro must be closed.
        PlayerPrefs.DeleteKey("101profitness");
        run("tap menumanager showgopro", "wait 6");
        Assert.True(PlayerPrefs.HasKey("101profitness"));
        Assert.Matches(@"^GPA\.0000-\d+/true/\d+$", PlayerPrefs.GetString("101fitness_order_info"));
        Assert.False(shown("Canvasgopro(Clone)"));
    }

    [Fact]
    public void go_pro_reads_store_prices_in_a_comma_locale()
    {
        guest();
        // In a French culture decimals use a comma: the discount must still be 33%, and the price
        // is shown as $2,30.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        run("tap menumanager showgopro", "wait 1");
        Assert.Equal("33%", text("objdiscount3month"));
        Assert.Equal("$2,30", text("tmpprice1month"));
    }

    [Fact]
    public void a_promo_code_opens_the_promo_offer_until_the_player_is_pro()
    {
        guest();
        // A wrong code opens no offer. The translated code opens the promo offer and clears the
        // field, and the offer closes one frame after the player becomes pro.
        run("tap menumanager changetab 2", "wait 1", "type InputFieldpromo WRONG", "tap screensettings gopromo", "wait 1");
        Assert.False(shown("Canvaspromo(Clone)"));
        run("type InputFieldpromo " + term("promo/code1"), "tap screensettings gopromo", "wait 1", "tap Canvaspromo(Clone) gobuy");
        Assert.True(shown("Canvaspromo(Clone)"));
        Assert.Equal("", get<InputField>("InputFieldpromo").text);
        PlayerPrefs.SetInt("101profitness", 1);
        run("wait 1");
        Assert.False(shown("Canvaspromo(Clone)"));
    }

    [Fact]
    public void the_question_is_answered_once_and_sent()
    {
        guest();
        Assert.True(shown("Canvasquestion(Clone)"));
        // The typed-answer field stays hidden when the question first appears.
        Assert.False(shown("InputFieldanswer"));
        run("tap Canvasquestion(Clone) clicksmall", "tap Canvasquestion(Clone) clickanswer 2", "wait 1");
        Assert.False(shown("Canvasquestion(Clone)"));
        Assert.Equal(new[] { player.ToString(), term("question/question"), term("question/answer2") }, backend.answers.Last());
        restart();
        Assert.False(shown("Canvasquestion(Clone)"));
    }

    [Fact]
    public void a_typed_answer_needs_three_characters()
    {
        I2.Loc.LocalizationManager.CurrentLanguage = "Français";
        restart();
        guest();
        run("type InputFieldanswer ab", "tap Canvasquestion(Clone) ontextfieldendedit");
        // Two characters leave the send button disabled; with three, the typed text is what
        // reaches the backend and the question closes.
        Assert.False(get<Button>("btnanswertext").interactable);
        run("type InputFieldanswer abc", "tap Canvasquestion(Clone) ontextfieldendedit", "tap Canvasquestion(Clone) answertextfield");
        Assert.Equal("abc", backend.answers.Last()[2]);
        Assert.False(shown("Canvasquestion(Clone)"));
    }

    [Fact]
    public void rate_us_shows_after_a_session_until_rated()
    {
        guest();
        Assert.False(shown("Canvasrateus(Clone)"));
        // A 600-second session finished today, followed by a restart, must bring up rate us.
        // Rating closes it, and it must not return after the next restart.
        history(0, 5000, 0, 600);
        restart();
        Assert.True(shown("Canvasrateus(Clone)"));
        run("tap Canvasrateus(Clone) rateus");
        Assert.False(shown("Canvasrateus(Clone)"));
        restart();
        Assert.False(shown("Canvasrateus(Clone)"));
    }

    [Fact]
    public void reviews_show_ages_near_the_player_and_ios_and_restore_items_are_hidden()
    {
        // The background's size is checked before any account exists.
        Assert.Equal(new Vector2(2436f, 2436f), ((RectTransform)find("background").transform).sizeDelta);
        guest();
        run("tap menumanager showgopro", "wait 1");
        // A guest made with the wizard defaults sees the first review with its translated name and
        // age 26, and the goal of program 0.
        Assert.Equal(term("paiement/review/name1") + " - 26", text("review1"));
        Assert.Equal(term("program/0"), text("mygoal"));
        run("tap menumanager changetab 2", "wait 1");
        Assert.False(find("btnios").activeSelf);
        Assert.False(find("btnrestore").activeSelf);
    }

    [Fact]
    public void achievements_count_days_in_a_row_minutes_and_sessions()
    {
        guest();
        // The sessions were 5, 4, 3 and 1 days ago: three days in a row, with day 2 missing. They
        // last 20, 20, 20 and 10 minutes, 70 minutes in total, over four sessions.
        history(0, 5000, 5, 1200);
        history(1, 5001, 4, 1200);
        history(2, 5002, 3, 1200);
        history(3, 5003, 1, 600);
        run("tap menumanager changetab 2", "wait 1");
        Assert.Equal("8 / 30", text("tmpcurachievment"));
        run("tap screensettings clickachievment", "wait 1");
        var colon = get<manageachievment>("screenachievment").colon;
        // Each pair of checks has the first level lit in the achievement colour and the next level
        // unlit, for days in a row, minutes and sessions.
        Assert.Equal(colon, get<Image>("daysrow2").color);
        Assert.NotEqual(colon, get<Image>("daysrow3").color);
        Assert.Equal(colon, get<Image>("minutes2").color);
        Assert.NotEqual(colon, get<Image>("minutes3").color);
        Assert.Equal(colon, get<Image>("sessions1").color);
        Assert.NotEqual(colon, get<Image>("sessions2").color);
    }
}
