public class GlobalsData
{
    // The chosen thief car: resources are Thief_1, Thief_2...
    public static int CurrentThiefCar = 1;
}
