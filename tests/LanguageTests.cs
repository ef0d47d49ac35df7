/*
 * Checks that the UI culture at build time picks the app language and its strings, with Japanese
 * falling back to English.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class LanguageTests
{
	[Theory]
	[InlineData("fr-FR", tLocalization.eAppLang.French, "Bravo !")]
	[InlineData("pt-BR", tLocalization.eAppLang.PortugueseBrazilian, "Muito bem!")]
	[InlineData("ko-KR", tLocalization.eAppLang.Korean, "잘했어요!")]
	[InlineData("ja-JP", tLocalization.eAppLang.English, "Well done!")]
	public void SystemLanguageChoosesTheStrings(string culture, tLocalization.eAppLang lang, string wellDone)
	{
		CultureInfo before = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		try
		{
			Host.Reset();
			// A fresh preferences folder, so nothing saved by earlier tests affects the choice.
			Host.PrefsFolder = Path.Combine(Path.GetTempPath(), "lang-" + Guid.NewGuid());
			Host.Build(Common.Build);
			Assert.Equal(lang, tLocalization.Get().GetAppLang());
			Assert.Equal(wellDone, tLocalization.Get().GetLocalizedString("well_done"));
		}
		finally
		{
			// Restored even when an assertion fails, so later tests on this thread see the culture
			// they had before.
			CultureInfo.CurrentUICulture = before;
		}
	}
}
