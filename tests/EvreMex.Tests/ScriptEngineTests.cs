using EvreMex.Script;
using Xunit;

namespace EvreMex.Tests
{
    public class ScriptEngineTests
    {
        [Fact]
        public void ScriptFunctionIsCalledWithValuesAndReturnsThem()
        {
            ScriptEngine.Init();
            ScriptEngine se = new ScriptEngine("function add(a, b) { return a + b; }");
            Assert.True(se.EvaluateScript());
            Assert.Equal(5, se.CallFunction("add", new object[] { 2, 3 }));
            Assert.Equal("ab", se.CallFunction("add", new object[] { "a", "b" }));
        }
    }
}
