// Temporary: ScenarioGrid imports UnityEngine.Assertions, which the engine stand-in does not hold yet; drop this file once it does.
namespace UnityEngine.Assertions
{
}
