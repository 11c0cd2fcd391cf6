/*
 * Checks the scripting library: the ExpressionEvaluator's precedence, variables, registered
 * methods and error cases, and how ScriptObjectDictionary gives out names.
 */
using System;
using RALDAREN.Scripting;
using RALDAREN.Scripting.Expression;
using Xunit;

namespace VisualAnalog.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Methods are registered as delegates; a call is matched by name and checked against this
        /// three-double signature.
        /// </summary>
        private delegate double dlg_3(double a1, double a2, double a3);
        private static double Sum3(double a, double b, double c) { return a + b + c; }

        [Fact]
        public void ExpressionEvaluatorFollowsPrecedenceVariablesAndMethods()
        {
            ExpressionEvaluator eval = new ExpressionEvaluator();
            eval.Variables.Add("fs", 100);
            eval.Variables.Add("f1", 10);
            eval.Methods.Add("Sum", new dlg_3(Sum3));
            Assert.Equal(7, eval.Evaluate("1 + 2 * 3"));
            Assert.Equal(-8, eval.Evaluate("-(1 + 3) * 2"));
            // Power binds tighter than unary minus: −(2²) = −4.
            Assert.Equal(-4, eval.Evaluate("-2^2"));
            Assert.Equal(1.5e-3, eval.Evaluate("3E-3 / 2"));
            Assert.Equal(45, eval.Evaluate("fs/2 - (f1 - 5)"));
            // Sum(10, 20, 100) − 10 = 120.
            Assert.Equal(120, eval.Evaluate("Sum(f1, 2 * f1, fs) - f1"));
            // Variables are read when Evaluate runs, so changing f1 changes the next result.
            eval.Variables["f1"] = 20;
            Assert.Equal(40, eval.Evaluate("2 * f1"));
            // An unknown variable throws FormatException naming it.
            Assert.Contains("f2", Assert.Throws<FormatException>(() => eval.Evaluate("2 * f2")).Message);
            // Dec is not a registered method, so the call fails.
            Assert.Throws<FormatException>(() => eval.Evaluate("Dec(f1, 4, fs)"));
            Assert.Throws<FormatException>(() => eval.Evaluate("(1 + 2"));
            Assert.True(ExpressionEvaluator.CheckVariableName("fund_2"));
            Assert.False(ExpressionEvaluator.CheckVariableName("2f"));
            Assert.False(ExpressionEvaluator.CheckVariableName("f 1"));
        }

        /// <summary>
        /// Minimal IScriptable; the dictionary writes the unique name into Name.
        /// </summary>
        private class Scriptable : IScriptable
        {
            public string Name { get; set; }
            public string Description { get; set; }
        }

        [Fact]
        public void ScriptObjectDictionaryGivesUniqueNamesAndReusesFreedOnes()
        {
            ScriptObjectDictionary dict = new ScriptObjectDictionary();
            Scriptable a = new Scriptable(), b = new Scriptable(), c = new Scriptable(), fft = new Scriptable();
            dict.Add(a, "Graph");
            dict.Add(b, "Graph");
            dict.Add(fft, "FFTAnalysis");
            Assert.Equal(new[] { "Graph1", "Graph2", "FFTAnalysis1" }, new[] { a.Name, b.Name, fft.Name });
            // Removing a frees Graph1, and the next Graph takes the lowest free number rather than
            // Graph3.
            dict.Remove(a);
            dict.Add(c, "Graph");
            Assert.Equal("Graph1", c.Name);
        }
    }
}
