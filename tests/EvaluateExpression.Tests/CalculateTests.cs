/*
 * Checks Calculate.Out by passing expression strings and comparing the strings it returns. Most
 * results must match exactly, formatting included, while function results are parsed to double and
 * compared to 12 decimal places. Passing false as a second argument switches angles to degrees.
 * Failures come back as the strings "Syntax Error" or "Evaluation Impossible".
 */
using Xunit;

namespace EvaluateExpression.Tests
{
    // Calculate keeps its state in static fields, so every test stays in this one class, which
    // xunit runs one test at a time.
    public class CalculateTests
    {
        [Fact]
        public void Arithmetic()
        {
            // Multiplication binds tighter than addition: 3*4 gives 12, and 12 plus 2 gives 14.
            Assert.Equal("14", Calculate.Out("2+3*4"));
            // Nothing the last call left behind is an answer to an empty one.
            Assert.Equal("Evaluation Impossible", Calculate.Out(""));
            // A sum of 501 terms has more pieces than the list holds.
            Assert.Equal("Evaluation Impossible", Calculate.Out("1" + string.Concat(System.Linq.Enumerable.Repeat("+1", 500))));
        }

        /// <summary>
        /// 8/2/2 gives 2 because division runs left to right, (8/2)/2, rather than 8/(2/2)=8. In
        /// the same way 2^3^2 gives (2^3)^2=64, not 512. A factorial of a non-integer alone is a
        /// syntax error, but inside a larger expression it becomes "Evaluation Impossible".
        /// </summary>
        [Theory]
        [InlineData("8/2/2", "2")]
        [InlineData("2^3^2", "64")]
        [InlineData("3!+1", "7")]
        [InlineData("2.5!", "Syntax Error")]
        [InlineData("2.5!+1", "Evaluation Impossible")]
        [InlineData("(-3)!", "Syntax Error")]
        [InlineData("((2+3)*(4-1))", "15")]
        [InlineData("-2*3", "-6")]
        [InlineData("2*-3", "-6")]
        [InlineData("2^-1", "0.5")]
        [InlineData("1e-5*2", "2E-05")]
        [InlineData(" 2 * PI ", "6.283185307179586")]
        public void ArithmeticRules(string expression, string expected)
        {
            // The comparison is an exact string match, so "2E-05" also fixes the exponent format
            // Out produces.
            Assert.Equal(expected, Calculate.Out(expression));
        }

        [Fact]
        public void Factorial()
        {
            Assert.Equal("120", Calculate.Out("5!"));
        }

        [Fact]
        public void Constants()
        {
            Assert.Equal("6.283185307179586", Calculate.Out("2*pi"));
        }

        /// <summary>
        /// Adding 1 to me loses it entirely, because 1 + 9.1093897E-31 rounds back to 1 in a
        /// double.
        /// </summary>
        [Theory]
        [InlineData("c", "299792458")]
        [InlineData("me+1", "1")]
        [InlineData("2*me-me", "9.1093897E-31")]
        public void ConstantRules(string expression, string expected)
        {
            Assert.Equal(expected, Calculate.Out(expression));
        }

        [Fact]
        public void Functions()
        {
            Assert.Equal("1", Calculate.Out("sin(pi/2)"));
        }

        [Theory]
        [InlineData("sqrt(abs(-16))+1", 5)]
        [InlineData("log10(1000)", 3)]
        [InlineData("cos(pi)", -1)]
        [InlineData("tan(pi/4)", 1)]
        [InlineData("cosec(pi/6)", 2)]
        [InlineData("sec(pi/3)", 2)]
        [InlineData("cot(pi/4)", 1)]
        [InlineData("log(en)", 1)]
        [InlineData("ln(en*en)", 2)]
        [InlineData("exp(1)", 2.718281828459045)]
        [InlineData("asin(1)", 1.5707963267948966)]
        [InlineData("acos(-1)", 3.141592653589793)]
        [InlineData("atan(1)", 0.7853981633974483)]
        [InlineData("sinh(1)", 1.1752011936438014)]
        [InlineData("cosh(1)", 1.5430806348152437)]
        [InlineData("tanh(1)", 0.7615941559557649)]
        [InlineData("asinh(1)", 0.881373587019543)]
        [InlineData("acosh(2)", 1.3169578969248166)]
        [InlineData("atanh(0.5)", 0.5493061443340549)]
        [InlineData("ceil(1.2)", 2)]
        [InlineData("ceiling(-1.2)", -1)]
        [InlineData("floor(-1.5)", -2)]
        [InlineData("fix(-1.5)", -1)]
        [InlineData("truncate(1.5)", 1)]
        [InlineData("round(2.5)", 2)]
        [InlineData("sign(-3)", -1)]
        public void FunctionRules(string expression, double expected)
        {
            // A precision of 12 lets results such as cos(pi) pass despite tiny floating-point
            // error. round(2.5) is expected to be 2, so ties round to even.
            Assert.Equal(expected, double.Parse(Calculate.Out(expression)), 12);
        }

        [Fact]
        public void DegreeMode()
        {
            Assert.Equal("1", Calculate.Out("sin(90)", false));
        }

        [Theory]
        [InlineData("asin(1)", 90)]
        [InlineData("cos(60)", 0.5)]
        [InlineData("sinh(1)", 1.1752011936438014)]
        public void DegreeModeRules(string expression, double expected)
        {
            // The sinh case gives the same value as in radian mode, so degree mode leaves
            // hyperbolic functions alone.
            Assert.Equal(expected, double.Parse(Calculate.Out(expression, false)), 12);
        }

        [Theory]
        [InlineData("log(0)")]
        [InlineData("sqrt(-1)")]
        [InlineData("asin(2)")]
        [InlineData("atanh(1)")]
        [InlineData("acosh(-2)")]
        [InlineData("foo(2)")]
        [InlineData("foo")]
        [InlineData("((5)")]
        public void Errors(string expression)
        {
            // Domain errors, unknown names and unbalanced parentheses all produce the same
            // message.
            Assert.Equal("Evaluation Impossible", Calculate.Out(expression));
        }
    }
}
