// Stand-in for Jsonata.Net.Native's JsonataQuery (not the real thing): the query is handed to the
// npm package jsonata (node_modules/jsonata/jsonata.js, embedded at build), run in-process by Jint.
using System.Runtime.CompilerServices;
using Jint;
using Jint.Native;
using Jint.Runtime;
using Jsonata.Net.Native.Json;

namespace Jsonata.Net.Native
{
    public class JsonataQuery
    {
        private readonly JsValue _expression;

        /// <summary>
        /// Parses the query; a syntax error raises JsonataException.
        /// </summary>
        public JsonataQuery(string queryText)
        {
            _expression = JsonataRuntime.Compile(queryText);
        }

        /// <summary>
        /// Evaluates the query on <paramref name="data"/>; no result gives an Undefined token.
        /// </summary>
        public JToken Eval(JToken data) => JsonataRuntime.Evaluate(_expression, data);
    }

    /// <summary>
    /// One Jint engine for the process, with jsonata loaded once; Jint is single-threaded, so every
    /// call takes the lock. Data goes in and results come out as JSON text.
    /// </summary>
    internal static class JsonataRuntime
    {
        private const string Glue = @"
var __jsonataCompile = function (query) {
  try { return { expression: jsonata(query) }; } catch (e) { return { code: String(e.code), message: String(e.message) }; }
};
var __jsonataParse = function (json) { return JSON.parse(json); };
var __jsonataEvaluate = function (expression, input) {
  return expression.evaluate(input).then(
    function (result) { return { result: result === undefined ? undefined : JSON.stringify(result) }; },
    function (e) { return { code: String(e.code), message: String(e.message) }; });
};";

        private static readonly object Lock = new object();
        private static readonly Lazy<Engine> Engine = new Lazy<Engine>(CreateEngine);
        // Data trees are not changed once built, so each one is handed to the engine only once.
        private static readonly ConditionalWeakTable<JToken, JsValue> Inputs = new ConditionalWeakTable<JToken, JsValue>();

        private static Engine CreateEngine()
        {
            using var stream = typeof(JsonataRuntime).Assembly.GetManifestResourceStream("jsonata.js")
                               ?? throw new InvalidOperationException("jsonata.js is not embedded: run npm ci in stubs/Jsonata.Net.Native.");
            using var reader = new StreamReader(stream);
            var engine = new Engine();
            engine.Execute(reader.ReadToEnd());
            engine.Execute(Glue);
            return engine;
        }

        internal static JsValue Compile(string query)
        {
            lock (Lock)
            {
                var outcome = Run(() => Engine.Value.Invoke("__jsonataCompile", query ?? ""));
                var expression = outcome.Get("expression");
                return expression.IsUndefined() ? throw Error(outcome) : expression;
            }
        }

        internal static JToken Evaluate(JsValue expression, JToken data)
        {
            lock (Lock)
            {
                var engine = Engine.Value;
                var input = data is null || data.Type == JTokenType.Undefined
                    ? JsValue.Undefined
                    : Inputs.GetValue(data, token => engine.Invoke("__jsonataParse", token.ToFlatString()));
                var outcome = Run(() => engine.Invoke("__jsonataEvaluate", expression, input).UnwrapIfPromise());
                if (!outcome.HasProperty("result"))
                {
                    throw Error(outcome);
                }

                var result = outcome.Get("result");
                return result.IsUndefined() ? JValue.CreateUndefined() : JToken.Parse(result.AsString());
            }
        }

        private static Jint.Native.Object.ObjectInstance Run(Func<JsValue> call)
        {
            try
            {
                return call().AsObject();
            }
            catch (JavaScriptException e)
            {
                throw new JsonataException("D0000", e.Message);
            }
        }

        private static JsonataException Error(Jint.Native.Object.ObjectInstance outcome) =>
            new JsonataException(outcome.Get("code").ToString(), outcome.Get("message").ToString());
    }
}
