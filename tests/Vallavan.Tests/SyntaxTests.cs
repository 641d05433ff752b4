/*
 * Checks the parser's mapping from token tags to token ids and one LexerHelper converter that
 * wraps text in a property-type token.
 */
using Vallavan.Syntax;
using Xunit;

namespace Vallavan.Tests;

public class SyntaxTests
{
    [Fact]
    public void TokenTagToTokenIdMapsEndOfInputAndErrorAndThrowsOnTheGap()
    {
        Assert.Equal(Parser.tokenId.TOKEN_end_of_input, Parser.tokenTagToTokenId(217));
        Assert.Equal(Parser.tokenId.TOKEN_error, Parser.tokenTagToTokenId(215));
        // Tag 216 sits between the two mapped tags, has no token id, and makes tokenTagToTokenId
        // throw.
        Assert.Throws<Exception>(() => Parser.tokenTagToTokenId(216));
    }

    [Fact]
    public void LexerHelperConverterWrapsTheTextInItsPropertyToken()
    {
        var token = Vallavan.Syntax.LexerHelper.Converter_142_6.Instance.Invoke("Customer");
        var enumLiteral = Assert.IsType<Parser.token.T_PROPERTYTYPE_ENUMLITERAL>(token);
        Assert.Equal("Customer", enumLiteral.Item);
        // A token's Tag equals its token id cast to int.
        Assert.Equal((int)Parser.tokenId.TOKEN_T_PROPERTYTYPE_ENUMLITERAL, token.Tag);
    }
}
