/// <summary>
/// A menu or object that loads its textures from Resources when shown and frees them after.
/// </summary>
public interface ITextureLoadable
{
    void LoadResources();
    void UnLoadResources();
    bool IsResourcesLoaded { get; }
}
