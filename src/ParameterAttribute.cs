/// <summary>
/// Metadata of one parameter of an ability category (AbilityCategoryData.ParameterAttributes). The
/// code only carries the list along; it reads no member of it.
/// </summary>
public class ParameterAttribute
{
}
