/*
 * Checks the digit display: a score fills renderers from the left, and a current/max pair fills
 * the middle two. A value too long to fit leaves the previous sprites as they were.
 */
using UnityEngine;
using Xunit;

public class NumbersTests
{
	[Fact]
	public void ShowsScoreAndCountAsDigitSprites()
	{
		Play.Launch();
		EngineHost.Load(6);
		MainGame game = Play.Find<MainGame>();

		// 1234 fills the first four of eight renderers.
		game.m_scoreNumbers.Show(1234);
		game.m_itemHNumbers.ShowCurrentSlashMax(7, 9);
		Assert.Equal("1234----", Play.Digits(game.m_scoreNumbers));
		Assert.Equal("-79-", Play.Digits(game.m_itemHNumbers));

		// more digits than renderers: left as they were
		game.m_scoreNumbers.Show(123456789);
		// 100 needs three digits but has only one place.
		game.m_itemHNumbers.ShowCurrentSlashMax(100, 9);
		Assert.Equal("1234----", Play.Digits(game.m_scoreNumbers));
		Assert.Equal("-79-", Play.Digits(game.m_itemHNumbers));
	}
}
