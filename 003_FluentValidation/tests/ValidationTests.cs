/*
 * Tests the fluent Validation chain: Begin starts it, and each Is or Has call records a failure
 * for its parameter name. Check returns null when nothing failed and throws that exception itself
 * for one failure. For several failures it throws a ValidationException wrapping a MultiException
 * that holds them all in call order. The expected messages show each failure's text, with the
 * offending value where there is one.
 */
using System;
using System.Linq;
using Xunit;

namespace FluentValidation.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void Check_WithNoFailure_GivesNull()
        {
            var result = Validation.Begin()
                .IsNotNull("value", "value")
                .IsNeitherNullNorEmpty("a", "name")
                .IsNeitherNullNorWhitespace("a", "nick")
                .IsPositive(0, "zero")
                .IsNegative(0, "zero")
                .IsInRange(2, "choice", new long[] { 1, 2, 3 })
                .IsIndexInRange(9, "index", 0, 9)
                .HasItems(new[] { 1 }, "items")
                .Check();

            Assert.Null(result);
        }

        [Fact]
        public void Check_WithOneFailure_ThrowsThatException()
        {
            var thrown = Assert.Throws<ArgumentNullException>(() =>
                Validation.Begin().IsNotNull<string>(null, "command").IsPositive(1, "count").Check());

            Assert.Equal("command", thrown.ParamName);
        }

        [Fact]
        public void Check_WithSeveralFailures_ThrowsValidationExceptionHoldingThemAll()
        {
            var thrown = Assert.Throws<ValidationException>(() =>
                Validation.Begin()
                    .IsNeitherNullNorEmpty(null, "group")
                    .IsIndexInRange(10, "index", 0, 9)
                    .HasItems(new int[0], "items")
                    .Check());

            var inner = Assert.IsType<MultiException>(thrown.InnerException);
            // Failures keep call order: null-or-empty and missing items give ArgumentException,
            // and an index outside the bounds gives ArgumentOutOfRangeException.
            Assert.Equal(new[] { typeof(ArgumentException), typeof(ArgumentOutOfRangeException), typeof(ArgumentException) },
                inner.InnerExceptions.Select(e => e.GetType()));
            // The ValidationException message joins the three failure messages, one per line.
            var lines = thrown.Message.Split(Environment.NewLine);
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("group must not be null or empty. (value: 'null').", lines[0]);
            Assert.StartsWith("index must be between 0 and 9 (value: '10').", lines[1]);
            Assert.StartsWith("items must have items.", lines[2]);
        }

        [Fact]
        public void StringChecks_TellEmptyFromWhitespace()
        {
            // A single space is not empty, so only the whitespace check rejects it.
            Assert.Null(Validation.Begin().IsNeitherNullNorEmpty(" ", "name").Check());
            var thrown = Assert.Throws<ArgumentException>(() => Validation.Begin().IsNeitherNullNorWhitespace(" \t", "nick").Check());
            Assert.Equal("nick", thrown.ParamName);
            Assert.Throws<ArgumentException>(() => Validation.Begin().IsNeitherNullNorEmpty("", "name").Check());
        }

        [Fact]
        public void NumberChecks_RejectOnlyValuesOutsideTheirBounds()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Validation.Begin().IsPositive(-1, "count").Check());
            Assert.Throws<ArgumentOutOfRangeException>(() => Validation.Begin().IsNegative(1, "offset").Check());
            // -1 is below the lower bound 0.
            Assert.Throws<ArgumentOutOfRangeException>(() => Validation.Begin().IsIndexInRange(-1, "index", 0, 9).Check());
            // IsInRange accepts only the listed values; 4 fails, and the message lists them.
            var notAccepted = Assert.Throws<ArgumentException>(() => Validation.Begin().IsInRange(4, "choice", new long[] { 1, 2, 3 }).Check());
            Assert.StartsWith("choice must be in range [1, 2, 3]. (value: '4').", notAccepted.Message);
        }
    }
}
