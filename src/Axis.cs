/// <summary>
/// Names the three spatial axes; by declaration order X is 0, Y is 1 and Z is 2.
/// </summary>
public enum Axis
{

    X,
    Y,
    Z

};
