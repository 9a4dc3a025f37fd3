/*
 * Checks SharedVariables.SetBoardMessages: the messages table holds one text per BoardMessages
 * value, and each call sets currentMessage from that text plus the extra text, and sets isError
 * from the optional flag, which is false when left out.
 */
using System;
using Xunit;

namespace ClockSource.Tests
{
    public class BoardMessagesTests
    {
        private readonly SharedVariables sharedVariables = new SharedVariables();

        [Fact]
        public void EachMessageHasItsOwnEntryInTheOrderOfTheEnum()
        {
            Assert.Equal(Enum.GetValues(typeof(BoardMessages)).Length, sharedVariables.messages.Length);

            // The expected text ends in a space before the empty extra text, while
            // LineRateApplied's entry reads Clock Applied rather than its enum name.
            sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
            Assert.Equal("Error Connection ", sharedVariables.currentMessage);
            sharedVariables.SetBoardMessages(BoardMessages.LineRateApplied, "");
            Assert.Equal("Clock Applied", sharedVariables.currentMessage);
        }

        [Fact]
        public void TheAdditionalTextIsAppendedAndIsErrorDefaultsToFalse()
        {
            sharedVariables.SetBoardMessages(BoardMessages.ErrorInput, "Value is invaled", true);
            Assert.Equal("Error Input Value is invaled", sharedVariables.currentMessage);
            Assert.True(sharedVariables.isError);

            sharedVariables.SetBoardMessages(BoardMessages.Connected, "");
            Assert.False(sharedVariables.isError);
        }
    }
}
