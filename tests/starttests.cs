// boot, profile wizard, accounts, login, language
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class starttests : app
{
    [Fact]
    public void boot_loads_the_catalogue_reads_the_time_and_opens_login()
    {
        // The boot test runs with no setup, so startup alone must reach the login scene with the
        // catalogue loaded.
        Assert.Equal("login", Engine.scene);
        Assert.Equal(105, catalogue.listexercices.Length);
        Assert.Equal("Inchworm", catalogue.listexercices[2].title);
        Assert.Equal(120, catalogue.listrecipes.Length);
        Assert.Equal(3, catalogue.listrecipes[7].type);
        Assert.Equal("Lose weight 75", catalogue.getsessionbyid(10074).title);
        // datenow is compared with UtcNow, so the time read at boot must be in UTC within two
        // minutes.
        Assert.InRange((DateTime.UtcNow - catalogue.datenow).TotalMinutes, -2, 2);
    }

    [Fact]
    public void the_wizard_keeps_values_in_range_and_saves_the_profile_and_coefficient()
    {
        // An empty age with next pressed keeps the wizard on the first step while the button stays
        // enabled.
        run("tap panelregister clicksex false", "type fieldage ", "tap panelregister clicknextstep1");
        Assert.True(shown("fieldage"));
        Assert.True(get<Button>("btnnext1").interactable);
        // A non-numeric age is replaced by 25.
        run("tap fieldage oneditend x");
        Assert.Equal("25", get<InputField>("fieldage").text);
        // Age 120 followed by the decrement stores 24, not 119, so 120 is not kept as typed; a
        // non-numeric target keeps the wizard on step 3.
        run("tap fieldage oneditend 120", "tap fieldage clickless", "tap fieldweight oneditend 100",
            "tap panelregister clicknextstep1", "tap panelregister clicklevel 2", "tap panelregister clickgoal 1",
            "type fieldtarget abc", "tap panelregister clicknextstep3");
        Assert.True(shown("fieldtarget"));
        run("tap fieldtarget oneditend 80", "tap panelregister clicknextstep3");
        Assert.Equal(24, PlayerPrefs.GetInt("101fitnessageplayer"));
        Assert.Equal(100f, PlayerPrefs.GetFloat("101fitnessweight"));
        Assert.Equal(2, PlayerPrefs.GetInt("101fitnesslevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("101fitnessgoal"));
        Assert.Equal(80f, PlayerPrefs.GetFloat("101fitnessweighttarget"));
        // With weight 100: (1.6 - 0.0075 × 100) × 1.25 = 0.85 × 1.25 = 1.0625, compared to 4
        // decimals.
        Assert.Equal((1.6 - 0.0075 * 100) * 1.25, PlayerPrefs.GetFloat("101fitnesscoef"), 4);
        Assert.Equal("Step 3 of 3", text("tmpstep"));
        Assert.True(shown("InputFieldregName"));
    }

    [Fact]
    public void a_guest_needs_a_name_then_gets_an_account_and_the_main_screen()
    {
        wizard();
        // Registering a guest with an empty name turns the name field red and stays on login.
        run("tap loginscreen registerguest", "wait 1");
        Assert.Equal(Color.red, get<Image>("InputFieldregName").color);
        Assert.Equal("login", Engine.scene);
        run("type InputFieldregName Alice", "tap loginscreen registerguest", "wait 1");
        Assert.Equal("main", Engine.scene);
        Assert.Equal("Alice", account(player).pseudo);
        // A guest account is stored with email "0".
        Assert.Equal("0", account(player).email);
    }

    [Fact]
    public void an_email_that_has_an_account_is_refused()
    {
        string email = member();
        Assert.Equal("main", Engine.scene);
        // newphone clears the phone so that the second registration starts afresh against the same
        // backend.
        newphone();
        wizard();
        // Reusing the member's email must show alreadyexist and keep the login scene.
        run("type InputFieldregName Bob", "type InputFieldregEmail " + email, "type InputFieldregPass other",
            "tap panelregister changevaluelogin", "tap loginscreen btnemail", "wait 1");
        Assert.True(shown("alreadyexist"));
        Assert.Equal("login", Engine.scene);
    }

    [Fact]
    public void facebook_registers_once_then_logs_in_to_the_same_account()
    {
        // The facebook value is a comma-separated id, name and email; the Guid makes the id unique
        // for each run.
        Engine.facebook = "fb" + Guid.NewGuid().ToString("N") + ",Carla,carla@mail.example";
        // Logging in with an unknown facebook id shows nofbaccount; registration is a separate
        // action.
        run("tap loginscreen btnloginfacebook", "wait 1");
        Assert.True(shown("nofbaccount"));
        run("tap loginscreen btnregisterfacebook", "wait 1");
        Assert.Equal("main", Engine.scene);
        int id = player;
        newphone();
        run("tap loginscreen btnloginfacebook", "wait 1");
        Assert.Equal("main", Engine.scene);
        // Logging in with the same facebook id on a fresh phone must return the same player id and
        // restore the name.
        Assert.Equal(id, player);
        Assert.Equal("Carla", PlayerPrefs.GetString("101fitnessname"));
        newphone();
        // An id with no email part registers an account whose email is stored as an empty string.
        Engine.facebook = "fb" + Guid.NewGuid().ToString("N") + ",Dana";
        run("tap loginscreen btnregisterfacebook", "wait 1");
        Assert.Equal("main", Engine.scene);
        Assert.Equal("", account(player).email);
    }

    [Fact]
    public void a_comma_locale_sends_and_reads_decimals_as_the_server_writes_them()
    {
        run("tap panelregister clicksex true", "tap panelregister clicknextstep1", "tap panelregister clicklevel 2", "tap panelregister clickgoal 0");
        // The culture switches to a comma decimal separator only after step 1, so the coefficient
        // is sent, stored and read back under fr-FR.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        run("tap panelregister clicknextstep3", "type InputFieldregName Bob", "type InputFieldregEmail " + Guid.NewGuid().ToString("N") + "@mail.example",
            "type InputFieldregPass secret", "tap panelregister changevaluelogin", "tap loginscreen btnemail", "wait 1");
        Assert.Equal(1.25f, account(player).coef);
        string email = account(player).email;
        newphone();
        run("tap panellogin SetActive true", "type InputFieldloginEmail " + email, "type InputFieldloginPass secret", "tap panellogin changevalues", "tap panellogin gologin", "wait 1");
        Assert.Equal("main", Engine.scene);
        Assert.Equal(1.25f, PlayerPrefs.GetFloat("101fitnesscoef"));
        newphone();
        Engine.facebook = "fb" + Guid.NewGuid().ToString("N") + ",Carla,carla@mail.example";
        // The coefficient is placed on the phone first because facebook registration sends it from
        // there.
        PlayerPrefs.SetFloat("101fitnesscoef", 1.25f);
        run("tap loginscreen btnregisterfacebook", "wait 1");
        Assert.Equal(1.25f, account(player).coef);
        newphone();
        run("tap loginscreen btnloginfacebook", "wait 1");
        Assert.Equal("main", Engine.scene);
        Assert.Equal(1.25f, PlayerPrefs.GetFloat("101fitnesscoef"));
    }

    [Fact]
    public void login_by_email_restores_the_profile_pro_and_history()
    {
        string email = member();
        int id = player;
        // Each history entry has the form sessionid&dd/MM/yyyy&seconds.
        account(id).history.Add("10000&01/12/2026&600");
        backend.setpro(id, true);
        newphone();
        // A wrong password shows loginerror; the retry with the right password must log in the
        // same player id.
        run("tap panellogin SetActive true", "type InputFieldloginEmail " + email, "type InputFieldloginPass wrong",
            "tap panellogin changevalues", "tap panellogin gologin", "wait 1");
        Assert.True(shown("loginerror"));
        run("type InputFieldloginPass secret", "tap panellogin changevalues", "tap panellogin gologin", "wait 1");
        Assert.Equal("main", Engine.scene);
        Assert.Equal(id, player);
        Assert.Equal("Bob", PlayerPrefs.GetString("101fitnessname"));
        // Points, pro status and history entries are restored from the server on login.
        Assert.Equal(20, PlayerPrefs.GetInt("101fitnesspoints"));
        Assert.True(PlayerPrefs.HasKey("101profitness"));
        Assert.Equal("10000&01/12/2026&600", PlayerPrefs.GetString("101fitness_history_0"));
        // The base URL is pointed at another local port before restart; the app still opens main,
        // but the pro key is gone afterwards.
        Engine.baseurl = "http://127.0.0.1:" + server.freeport();
        restart();
        Assert.Equal("main", Engine.scene);
        Assert.False(PlayerPrefs.HasKey("101profitness"));
    }

    [Fact]
    public void history_kept_on_the_phone_is_sent_once_at_start_with_only_its_session_id_renumbered()
    {
        guest();
        history(0, 5001, 0, 5001);
        // The expected upload is the stored entry with its leading four characters replaced by
        // 5000, e.g. "5001&…" becomes "5000&…".
        string sent = "5000" + PlayerPrefs.GetString("101fitness_history_0").Substring(4);
        restart();
        run("wait 1");
        // The server must hold exactly one copy, and the phone's entry is rewritten to match what
        // was sent.
        Assert.Equal(new[] { sent }, account(player).history);
        Assert.Equal(sent, PlayerPrefs.GetString("101fitness_history_0"));
    }

    [Fact]
    public void app_settings_switch_the_language_and_keep_sound_and_reminder_hour()
    {
        guest();
        run("tap menumanager changetab 2", "wait 1", "tap screensettings gotab 1", "wait 1");
        Assert.Equal("English", text("txtlgslctd"));
        // clicksound turns sound off (stored as 0), and clicklg 1 changes the language; saving
        // returns to the main scene.
        run("tap screenappsettings clicksound", "tap screenappsettings clicklg 1", "type InputFieldhours 7",
            "type InputFieldminutes 45", "tap screenappsettings clicksave", "wait 1");
        Assert.Equal("main", Engine.scene);
        // The exercise shown as Inchworm in English reads Chenille after the switch, and it still
        // does after restart, so the language choice persists.
        Assert.Equal("Chenille", catalogue.listexercices[2].title);
        Assert.Equal(0, PlayerPrefs.GetInt("101fitnesssound"));
        Assert.Equal(7, PlayerPrefs.GetInt("101fitnessnotifhours"));
        Assert.Equal(45, PlayerPrefs.GetInt("101fitnessnotifminutes"));
        restart();
        Assert.Equal("Chenille", catalogue.listexercices[2].title);
        Assert.Equal("Perdre du poids", text("mygoal"));
        run("tap menumanager gosession 5000", "tap menumanager startsession", "wait 1");
        // With sound off, the session canvas's AudioSource starts muted.
        Assert.True(get<AudioSource>("Canvassession(Clone)").mute);
        restart();
        // Saving with an empty hour keeps the stored 7 and stays on the settings screen.
        run("tap menumanager changetab 2", "wait 1", "tap screensettings gotab 1", "wait 1", "type InputFieldhours ", "tap screenappsettings clicksave", "wait 1");
        Assert.Equal(7, PlayerPrefs.GetInt("101fitnessnotifhours"));
        Assert.True(shown("settingsmain"));
    }
}
