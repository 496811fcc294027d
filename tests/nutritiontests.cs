// recipes, meal plan, calorie search
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class nutritiontests : app
{
    /// <summary>
    /// The text of one named child field under every object with the given name, in walk order, so
    /// that it can be compared with a list of expected titles or names.
    /// </summary>
    static string[] entries(string name, string field)
    {
        return Engine.walk(true).Where(o => o.name == name).Select(o => text(o, field)).ToArray();
    }

    [Fact]
    public void recipes_are_listed_once_by_category_with_details_saved_and_done()
    {
        guest();
        run("tap menumanager changetab 1", "wait 1", "tap screennutrition clickshowcat 3", "wait 1");
        // Distinct keeps the first occurrence of each title, so a snack title found twice in the
        // catalogue must still be listed only once, in catalogue order.
        var snacks = catalogue.listrecipes.Where(r => r.type == 3).Select(r => r.title).Distinct();
        Assert.Equal(snacks, entries("entryrecipe(Clone)", "tmptitle"));
        run("tap entryrecipe(Clone)[0] goshow", "wait 1");
        // The test expects the first snack entry to open the catalogue's fourth recipe.
        var recipe = catalogue.listrecipes[3];
        Assert.Equal(recipe.title, text("tmptitlerecipe"));
        // Splitting on the two-character separator }n, the piece after the first separator must
        // appear as one whole line of the shown ingredients.
        Assert.Contains(recipe.ingredient.Split("}n")[1], text("tmpingredient").Split('\n'));
        Assert.DoesNotContain("$", text("tmpstep"));
        // Opening a recipe must leave its image in the data folder, under img followed by the
        // image name.
        Assert.True(File.Exists(Path.Combine(data, "img" + recipe.image)));
        run("tap screennutrition clicksave true");
        Assert.True(PlayerPrefs.HasKey("101fitnessnutrisaverecipe" + recipe.title));
        Assert.Equal(new[] { "0", "101recette" }, backend.campaigns.Last());
        // Unsaving removes the key, and marking the recipe as done must save it again.
        run("tap screennutrition clicksave false");
        Assert.False(PlayerPrefs.HasKey("101fitnessnutrisaverecipe" + recipe.title));
        run("tap screennutrition clickdonerecipe", "wait 1");
        Assert.True(PlayerPrefs.HasKey("101fitnessnutrisaverecipe" + recipe.title));
        Assert.Equal(get<manageentryrecipe>("entryrecipe(Clone)").coloron, child("entryrecipe(Clone)", "imgdone").GetComponent<Image>().color);
        var nutri = get<managenutri>("screennutrition");
        // This overwrites recipe 5's stored image with a 40-pixel-wide header. Showing recipe 4
        // and then recipe 5 must read the picture from this file: a width of 40 tells it apart
        // from the backend's 64-wide blank PNG.
        File.WriteAllBytes(Path.Combine(data, "img" + catalogue.listrecipes[5].image), png40x30);
        nutri.clickshowreset(4);
        nutri.clickshowreset(5);
        run("wait 1");
        Assert.Equal(40, nutri.imgrecipe.sprite.texture.width);
    }

    [Fact]
    public void the_meal_plan_is_for_pro_players_and_marks_days_done()
    {
        guest();
        // A guest is not pro, so the meal plan opens Go Pro instead of the 30 days.
        run("tap menumanager changetab 1", "wait 1", "tap screennutrition clickprogram", "wait 1");
        Assert.True(shown("Canvasgopro(Clone)"));
        Assert.False(shown("screen30days"));
        // The test makes the player pro and marks day 0 done straight in the prefs, then opens the
        // plan again.
        PlayerPrefs.SetInt("101profitness", 1);
        PlayerPrefs.SetInt("101fitness_nutrition_day_0", 1);
        run("tap Canvasgopro(Clone) clickclose", "tap screennutrition clickprogram", "wait 1");
        Assert.Equal(30, count("entryday(Clone)"));
        // Day 0, which is done, is not blurred, day 1 has a black title and day 2 is still
        // blurred.
        Assert.False(child("entryday(Clone)[0]", "objblur").activeSelf);
        Assert.Equal(Color.black, get<nutritionentryday>("entryday(Clone)[1]").tmpday.color);
        Assert.True(child("entryday(Clone)[2]", "objblur").activeSelf);
        run("tap entryday(Clone)[1] clickday", "wait 1");
        // Day 1 shows catalogue recipes 4 to 7 (Range(4, 4)) in slots titlerecipe0 to
        // titlerecipe3.
        Assert.Equal(Enumerable.Range(4, 4).Select(i => catalogue.listrecipes[i].title), Enumerable.Range(0, 4).Select(i => text("titlerecipe" + i)));
        Assert.False(get<Toggle>("togdaydone").isOn);
        // Ticking the toggle marks day 1 as done; opening slot 2 shows catalogue recipe 6, the
        // third of day 1's recipes.
        run("tap screen30days clicktog true", "tap screen30days clickopenrecipe 2", "wait 1");
        Assert.True(PlayerPrefs.HasKey("101fitness_nutrition_day_1"));
        Assert.Equal(catalogue.listrecipes[6].title, text("tmptitlerecipe"));
    }

    [Fact]
    public void the_calorie_search_shows_results_nothing_found_and_a_connection_error()
    {
        guest();
        run("tap menumanager changetab 1", "wait 1", "tap screencalorie gosearch apple", "wait 1");
        Assert.Equal(new[] { "Apple", "Pineapple" }, entries("entrycalorie(Clone)", "tmpname"));
        Assert.Equal("52 kcal", text(find("entrycalorie(Clone)"), "tmpcal"));
        // This search is called on the component with no wait before the next search, and the list
        // after zzzz must still hold only the empty message.
        get<managesearchcalorie>("screencalorie").gosearch("apple");
        run("tap screencalorie gosearch zzzz", "wait 1");
        Assert.Equal(new[] { term("nutrition/empty") }, entries("entrycalorie(Clone)", "tmpname"));
        // Nothing listens on a port that was just found free, so the request fails and the error
        // line must be shown.
        Engine.baseurl = "http://127.0.0.1:" + server.freeport();
        run("tap screencalorie gosearch apple", "wait 1");
        Assert.Equal(new[] { term("nutrition/error") }, entries("entrycalorie(Clone)", "tmpname"));
    }
}
