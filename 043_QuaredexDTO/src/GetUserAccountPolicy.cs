namespace Quaredex.DTO
{
  //nothing...it only has an empty constructor
  public class GetUserAccountPolicy
  {

  }
}
