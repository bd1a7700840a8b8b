using System.Resources;

namespace ResourceClassLibrary
{
	/// <summary>
	/// The library's string resources
	/// </summary>
	public static class ResourceMgr
	{
		/// <summary>
		/// The resource manager over the library's strings, to hand to InletInformation.BuildSummary
		/// </summary>
		public static readonly ResourceManager Manager = new ResourceManager("InletClassLibrary.Strings", typeof(ResourceMgr).Assembly);

		/// <summary>
		/// Get a string resource in the current UI culture
		/// </summary>
		/// <param name="name">The name of the resource</param>
		/// <returns>The string</returns>
		public static string GetString(string name)
		{
			return Manager.GetString(name);
		}
	}
}
