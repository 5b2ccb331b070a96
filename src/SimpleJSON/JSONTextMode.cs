/*
 * Declares the JSON text output modes and a static JSON.Parse that forwards to JSONNode.Parse.
 */
#pragma warning disable 414
#pragma warning disable 219
#pragma warning restore 168

namespace SimpleJSON
{
  public enum JSONTextMode
  {
    Compact,
    Indent
  }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
