/*
 * Checks that Arr2Str turns UTF-16 little-endian bytes, non-ASCII included, back into the string.
 */
using System.Text;
using pac8088WNet;
using Xunit;

public class Arr2StrTests
{
    [Fact]
    public void Arr2Str_DecodesUtf16Bytes()
    {
        Assert.Equal("i-8088W Ω", pac8088W.Arr2Str(Encoding.Unicode.GetBytes("i-8088W Ω")));
    }
}
