/*
 * Generates 200 one-character passwords at Fair complexity and checks that a digit, a lower-case
 * letter and an upper-case letter each appear at least once as the first character.
 */
using System.Linq;
using NortaVio.DSS.Common.Utils.Security;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class RandomGeneratorTests
    {
        [Fact]
        public void FirstCharacterCanComeFromEachCharacterSet()
        {
            var firsts = Enumerable.Range(0, 200).Select(i => RandomGenerator.Generate(1, ComplexityEnum.Fair)[0]).ToList();
            Assert.Contains(firsts, char.IsDigit);
            Assert.Contains(firsts, char.IsLower);
            Assert.Contains(firsts, char.IsUpper);
        }
    }
}
