// Tests of Elnovik.Key (002): the licence check refuses keys that were not made for its seed.
using Elnovik.Key;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class KeyGenTests
	{
		[Fact]
		public void ValidateKeyRefusesKeysNotMadeForTheSeed()
		{
			KeyGen gen = new KeyGen(123456789L);
			Assert.False(gen.ValidateKey(""));
			Assert.False(gen.ValidateKey("ABC12"));
			Assert.False(gen.ValidateKey("Q7W3E9R2T8Y4U6P1A5D0F3GH"));
			// The cleanup path: dashes dropped, lower case folded, I/L/O/S read as digits.
			Assert.False(gen.ValidateKey("q7w3-e9r2-t8y4-u6p1-a5d0-f3gh"));
		}
	}
}
