using Xunit;

namespace Game.Tests
{
	public class RebuildTests
	{
		// The two boxes take the colours of the rarity band; a sure-success draw shows the band below.
		[Theory]
		[InlineData (1, false, 0)]
		[InlineData (4, false, 2)]
		[InlineData (4, true, 1)]
		[InlineData (9, false, 4)]
		[InlineData (9, true, 3)]
		public void ContainerColoursFollowTheRarityBand (int rarity, bool greatSuccess, int band)
		{
			var bands = new [] { RebuildAnimationEntity.ColorN, RebuildAnimationEntity.ColorNp, RebuildAnimationEntity.ColorR,
				RebuildAnimationEntity.ColorRp, RebuildAnimationEntity.ColorSr, RebuildAnimationEntity.ColorSrp };
			var colors = RebuildAnimationEntity.GetColorForMsContainer (rarity, greatSuccess);
			Assert.Equal (bands [band] / 255f, colors [0]);
			Assert.Equal (bands [band + 1] / 255f, colors [1]);
		}
	}
}
