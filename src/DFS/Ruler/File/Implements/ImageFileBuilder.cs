/*
 * Stores an image by copying an existing file to the local path built from the naming rules,
 * rather than writing content lines. No text encoding is passed to the base.
 */
using Garretor.CIM.DFS.Storage.LocalStore;

namespace Garretor.CIM.DFS.Ruler.File.Implements;

/// <summary>
/// 图片文件构造器
/// <remarks>该构造器不再按图片文件格式使用命名规则</remarks>
/// </summary>
/// <typeparam name="TFileExtension"></typeparam>
public class ImageFileBuilder<TFileExtension> : FileNamingRuleBuilder<TFileExtension>
    where TFileExtension : Enum
{
    private readonly string _imageFilePath;

    public ImageFileBuilder(INamingRulerResultExpression directoryExpression,
        TFileExtension fileExtension,
        string originImageFilePath,
        string localStoreDirectory) : base(directoryExpression, fileExtension, localStoreDirectory, null)
    {
        _imageFilePath = originImageFilePath;
    }

    /// <summary>
    ///  图片文件直接存储
    /// </summary>
    /// <exception cref="BusinessException"></exception>
    public override void Save()
    {
        if (string.IsNullOrEmpty(LocalFilePath))
            CreateLocalPath();

        // The source path is used as given. The copy target is worked out on the first Save if it
        // has not been set already.
        DfsFileStore.Copy(_imageFilePath, LocalFilePath);
    }
}
