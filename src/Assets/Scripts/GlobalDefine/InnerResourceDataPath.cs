/// <summary>
/// Pair of a resource path and its ResourceType, set directly or through the constructor.
/// </summary>
public class InnerResourceDataPath {
	public string path;
	public ResourceType type;

	public InnerResourceDataPath() { }
	public InnerResourceDataPath(string in_path, ResourceType in_type)
	{
		path = in_path;
		type = in_type;
	}
};
