/*
 * Checks TitleUtils.GetTitleForSize: sizes are divided by 1024 per unit, GB is the largest unit,
 * and one decimal is shown where needed (1536 / 1024 = 1.5 KB). One TB shows as 1024 GB.
 */
using Fluffy.Library.Utils;
using Xunit;

namespace Fluffy.Tests
{
	public class TitleUtilsTests
	{
		[Theory]
		[InlineData(1023L, "1023 B")]
		[InlineData(1024L, "1 KB")]
		[InlineData(1536L, "1.5 KB")]
		[InlineData(1048576L, "1 MB")]
		[InlineData(1073741824L, "1 GB")]
		[InlineData(1099511627776L, "1024 GB")]
		public void GetTitleForSize_UsesTheLargestUnitReached(long size, string expected)
		{
			Assert.Equal(expected, TitleUtils.GetTitleForSize(size));
		}
	}
}
