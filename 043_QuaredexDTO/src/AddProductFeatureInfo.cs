/*
 * Name and description for one feature, the element type of AddProductFeatureRequest.Features.
 */
namespace Quaredex.DTO
{
  public class AddProductFeatureInfo
  {
    public string Name { get; set; }

    public string Description { get; set; }
  }
}
