/*
 * Checks how Language picks, saves and cycles the text language, and how a scene label is
 * localised, given a font and fitted to its width. Language.main and Language.language are static,
 * so the constructor clears them the way Dispose does. Each test therefore starts from English
 * with nothing loaded, and MyPlayerPrefs decides what the next lookup loads.
 */
using System;
using UnityEngine;
using Xunit;

public class LanguageTests : IDisposable
{
    public LanguageTests()
    {
        Host.Reset();
        // Reuses Dispose so that language state left by an earlier test in the same run cannot
        // carry into this one.
        Dispose();
    }

    // The language is loaded once per run of the game; start and leave each test as a fresh start.
    public void Dispose()
    {
        Language.main = null;
        Language.language = Language.TextLanguage.English;
    }

    // A text label as the scene holds it: the text mesh and the helpers that localise, wrap and fit it.
    static tk2dTextMesh Label(string key, float maxWidth)
    {
        var go = new GameObject("Label");
        // The object is built inactive so the key, the append text and the max width are all set
        // before the components start; activating it at the end starts them with those values.
        go.SetActive(false);
        var text = (tk2dTextMesh)go.AddComponent(typeof(tk2dTextMesh));
        go.AddComponent(typeof(WordWrapSize));
        var loc = (LocalisedString)go.AddComponent(typeof(LocalisedString));
        loc.stringKey = key;
        loc.append = "";
        ((DynamicTextSize)go.AddComponent(typeof(DynamicTextSize))).maxWidth = maxWidth;
        go.SetActive(true);
        return text;
    }

    [Fact]
    public void ASavedLanguageIsShownInItsFontAndFittedToItsBox()
    {
        // The choice is saved before the label is built, so the label's first lookup loads the
        // German file.
        MyPlayerPrefs.SetInt("language", (int)Language.TextLanguage.Deutsch);
        tk2dTextMesh text = Label("Lab.Upgrade4Locked", 4f);
        Host.Step();

        Assert.Equal("Kaufe zuerst die anderen drei Verbesserungen", text.text);
        Assert.Equal("GermanFont", text.font.name);
        // The fitted string width is checked to three decimals against the label's box of 4.
        Assert.Equal(4f, text.GetMeshDimensionsForString(text.text).x, 3);
    }

    [Fact]
    public void TheSystemLanguageIsUsedUntilNextLanguageSavesAChoice()
    {
        Host.SetSystemLanguage(SystemLanguage.French);
        Assert.Equal("Acheté", Language.GetText("Lab.Bought"));

        Language.NextLanguage();
        Assert.Equal(Language.TextLanguage.Italiano, Language.language);
        // The choice is saved as its number, and Italiano is stored as 2.
        Assert.Equal(2, MyPlayerPrefs.GetInt("language"));
        // A key that is missing from the loaded file gives an empty string.
        Assert.Equal("", Language.GetText("No.Such.Key"));

        // From a saved 4, NextLanguage wraps back round to English.
        MyPlayerPrefs.SetInt("language", 4);
        Language.NextLanguage();
        Assert.Equal(Language.TextLanguage.English, Language.language);
        Assert.Equal("Bought", Language.GetText("Lab.Bought"));
    }

    [Theory]
    [InlineData(-3, Language.TextLanguage.English, "Bought")]
    [InlineData(2, Language.TextLanguage.Italiano, "Acquistato")]
    [InlineData(9, Language.TextLanguage.Espanol, "Comprado")]
    public void EachSavedLanguageLoadsItsOwnFileAndOutOfRangeIsClamped(int saved, Language.TextLanguage expected, string bought)
    {
        // A saved -3 clamps up to English and 9 clamps down to Espanol, while 2 is in range and
        // loads Italiano.
        MyPlayerPrefs.SetInt("language", saved);
        Assert.Equal(bought, Language.GetText("Lab.Bought"));
        Assert.Equal(expected, Language.language);
    }

    [Fact]
    public void EnglishTextGetsTheEnglishWrapAndKeepsItsSizeWhereSetSo()
    {
        tk2dTextMesh text = Label("Lab.Upgrade4Locked", 4f);
        ((DynamicTextSize)text.GetComponent(typeof(DynamicTextSize))).disableInEnglish = true;
        Host.Step();

        // With disableInEnglish set, English text gets the 3051 wrap width and the label's scale
        // stays at one instead of being resized.
        Assert.Equal(3051, text.wordWrapWidth);
        Assert.Equal("EnglishFont", text.font.name);
        Assert.Equal(Vector3.one, text.scale);
    }
}
