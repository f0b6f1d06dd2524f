/// <summary>
/// File format choice for saved images: Tga or Jpg.
/// </summary>
public enum IMGFormat
{
	Tga,
	Jpg
}
