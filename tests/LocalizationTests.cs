/*
 * Checks the game's texts in its two languages and the exercise tables that are read in the
 * current language. Boot signs out and restarts the game, and Choose sets the UI language
 * dropdown, then lets a tenth of a second pass so the change can apply. Texts are read from the
 * screen, from I2's LocalizationManager, from dropdowns filled by the localization manager and
 * from UT6DataManager, whose tables reload after a language change. The last test feeds two TSV
 * assets straight to the parser under a Spanish culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Host;
using I2.Loc;
using TMPro;
using Unity.Services.Authentication;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TORVAVOLocalizationManager;
using static TORVAVOPlayerManager;

// The texts in both languages, and the exercise tables read in the current language.
public class LocalizationTests
{
    static void Boot() { AuthenticationService.Instance.SignOut(); Play.Boot(); }

    // The player's language choice (Host's choose command reads TMP dropdowns only; this one is a UI Dropdown).
    static Dropdown Language => Commands.Find("Canvas/Language").GetComponent<Dropdown>();
    /// <summary>
    /// Setting a UI Dropdown's value raises its change event, which starts the language switch. The
    /// wait lets that switch finish.
    /// </summary>
    static void Choose(int language) { Language.value = language; Play.Do("wait 0.1"); }

    static UT6DataManager Tables => SAIM.S.UT6DataM;

    [Fact]
    public void Localization()
    {
        Boot();
        Assert.Equal(new[] { "Español", "Inglés" }, Language.options.Select(o => o.text));
        // Index 0, Spanish, is the starting language.
        Assert.Equal(0, Language.value);
        Play.Do("click Canvas/Login/LogInButton");
        Assert.True(Play.Shows("Pop-up: ErrorPanel Rellena todos los campos."));

        Choose(1);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.True(Play.Shows("Canvas/Language/Label: Inglés"));
        // The error pop-up already on screen is re-rendered in English without being reopened.
        Assert.True(Play.Shows("Pop-up: ErrorPanel Please fill in all the fields."));
        Assert.Equal("Nurse", SAIM.S.TORVAVOLocalization.GetLocalizedString(localizationTables.Global, "Nurse"));
    }

    [Fact]
    public void Import_raises_the_localize_event_on_a_later_frame()
    {
        Boot();
        int raised = 0;
        LocalizationManager.OnLocalizeEvent += () => raised++;
        SAIM.S.TORVAVOLocalization.ImportFromGoogle();
        // The import does not raise the event within the same frame. It is raised exactly once
        // after the short wait.
        Assert.Equal(0, raised);
        Play.Do("wait 0.1");
        Assert.Equal(1, raised);
    }

    [Fact]
    public void Dropdown_keys_are_shown_in_order_and_follow_the_language()
    {
        Boot();
        LocalizeDropdown dropdown = null;
        Engine.Build(() => dropdown = B.Dropdown("Dropdown", Commands.Find("Canvas").transform).gameObject.AddComponent<LocalizeDropdown>());
        var terms = new List<LocalizeDropdownTerm>
        {
            new LocalizeDropdownTerm { table = localizationTables.Global, key = "Medic" },
            new LocalizeDropdownTerm { table = localizationTables.Lobby, key = "Private" },
        };
        SAIM.S.TORVAVOLocalization.SetLocalizeDropdownKeys(dropdown, terms);
        var options = dropdown.GetComponent<TMP_Dropdown>().options;
        // Options follow the order of the term list, each taken from its own table.
        Assert.Equal(new[] { "Médico/a", "Privada" }, options.Select(o => o.text));
        Choose(1);
        // The option list captured before the switch now holds English texts, so the options are
        // updated in that same list.
        Assert.Equal(new[] { "Doctor", "Private" }, options.Select(o => o.text));

        SAIM.S.TORVAVOLocalization.SetLocalizeDropdownKeys(dropdown, new List<LocalizeDropdownTerm>());
        // An empty term list leaves the dropdown with no options.
        Assert.Empty(dropdown.GetComponent<TMP_Dropdown>().options);
    }

    [Fact]
    public void Auto_localization_titles_a_panel_by_its_id_and_hides_texts_without_a_term()
    {
        GameTests.Offline(PlayerRol.Nurse);
        var auto = GameTests.Get<AutoLocalizationI2>("Int9/Panel");
        Assert.Equal(9, auto.id);
        Assert.Contains("Int9/Panel/Title: " + GameTests.T("Paneles/Titulo9"), Play.Screen);
        auto.id = 1;
        // Panel id 1 gives no title term, so the refresh hides the Title text.
        auto.TextRefresh();
        Assert.False(GameTests.Active("Int9/Panel/Title"));
    }

    [Fact]
    public void Exercise_tables()
    {
        Boot();
        Assert.Equal(new[] { 0, 1 }, Tables.GetEjercicios().Keys.OrderBy(k => k));
        Assert.Equal(13, Tables.GetInteracciones().Count);
        Assert.Equal(new[] { 4, 10, 11, 12 }, Tables.GetPanelData().Keys.OrderBy(k => k));
        Assert.StartsWith("Mujer adulta", Tables.GetEjercicios()[0].descripcion);

        // A blank filter gives the table itself; text matches the localized name or the id, in any case.
        Assert.Same(Tables.GetEjercicios(), Tables.FilterExercise("  "));
        // Matching ignores case: "FIEBRE" finds exercise 1 through its localized name.
        Assert.Equal(new[] { 1 }, Tables.FilterExercise("FIEBRE").Keys);
        // A filter equal to an id matches that exercise.
        Assert.Equal(new[] { 0 }, Tables.FilterExercise("0").Keys);

        // A language change reloads the tables in that language.
        Choose(1);
        Assert.StartsWith("Adult female", Tables.GetEjercicios()[0].descripcion);
        Assert.Equal("Initial hand hygiene", Tables.GetInteracciones()[1].descripcion);
        Assert.Equal(new[] { 1 }, Tables.FilterExercise("fever").Keys);
        // After the switch only English names match, so the Spanish word finds nothing.
        Assert.Empty(Tables.FilterExercise("fiebre"));
    }

    [Fact]
    public void Table_rows_follow_the_format_rules()
    {
        Engine.Reset();
        var culture = CultureInfo.CurrentCulture;
        // The Spanish culture uses a decimal comma. Parsing "91.5" as 91.5 below shows that
        // numbers are read independently of the culture, and the finally block restores the
        // original culture.
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        try
        {
            var data = UT6TsvParser.GetData(
                new TextAsset("header\r\n7\tEjercicios/1\tChica\tTorsoDescubierto\t91.5\t96\tTRUE\tFALSE\t100\t90\t20\t18\t37.5\t110/70\t1,23\t\t5\r\n\r\n"),
                new TextAsset("header\n4\tInteracciones/int4\t0.5\t1_2\tNo term\tA|B*|Paneles/Opcion4_3*\n5\tplain\t1\t0\t\t\n"));
            var e = data.Ejercicios[7];
            Assert.Equal((UT6Data.Genero.Chica, UT6Data.Vestidura.TorsoDescubierto, 91.5f, 37.5f, true, false, "110/70"),
                (e.genero, e.vestiduraInicial, e.SPO2Inicial, e.TC, e.pulsioximetroInicio, e.monitorInicio, e.BP));
            Assert.StartsWith("Varón", e.descripcion);
            // The step field "1,23" splits on the comma into one step with interactions 1 and 23.
            Assert.Equal(new[] { new[] { 1, 23 } }, e.pasos.Select(p => p.idsInteracciones.ToArray()));

            Assert.Equal(("1_2", 0.5f, "Colocar al paciente en posición de Fowler"), (data.Interacciones[4].rol, data.Interacciones[4].nota, data.Interacciones[4].descripcion));
            var panel = data.panelData[4];
            Assert.Equal("No term", panel.title);
            // Options split on "|", and a trailing "*" marks a correct option. A term such as the
            // third is translated, while "No term" in the title is kept as written.
            Assert.Equal(new[] { ("A", false), ("B", true), ("Fowler", true) }, panel.options.Select(o => (o.optionText, o.isCorrect)));
            // Row 5 has an empty options field, so it adds no panel, and only 4 is a key.
            Assert.Equal(new[] { 4 }, data.panelData.Keys);
            Assert.Equal("plain", data.Interacciones[5].descripcion);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
