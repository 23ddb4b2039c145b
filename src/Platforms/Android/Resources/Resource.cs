/*
 * Android resource class exposing the generated designer resource constants.
 */
namespace SlideZ;

public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
{
}
