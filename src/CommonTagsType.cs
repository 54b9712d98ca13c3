/// <summary>
/// Image ids for ImageHelper.updateSpriteImage; 0 loads the image from its url.
/// </summary>
public static class CommonTagsType
{
    public const int PredefinedCommodityImgType = 0;
}
