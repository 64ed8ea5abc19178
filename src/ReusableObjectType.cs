/// <summary>
/// Members take implicit values counting up from BallPool = 0, so Box_large_8x is 12 because it
/// comes after the thin boxes; inserting a member shifts the value of every later one.
/// </summary>
public enum ReusableObjectType {
	BallPool = 0, 

	Box_large, 
	Box_large_2x,
	Box_large_4x,

	Box_medium,
	Box_medium_2x,
	Box_medium_4x,
	Box_medium_8x,

	Box_thin,
	Box_thin_2x,
	Box_thin_4x,
	Box_thin_8x,

	Box_large_8x,

	Wall,

	Floor, 
	
	TriggerLevelEnd,

	Star,
	Hole, 

    Car,
    
    HoleStreet,
    
	Cone,
    
	Truck,
    
    Tire,
    
    Hay,
    
    Moto,
    
    Post,
    
	TrafficLight,
    
    House,
    
    Float,
    
    Boat,
    
    Slipper,
    
    Spaghetti,
    
    Duck,
    
    DivingBoard,
    
    FloatMat,
    
    Dolphin,
    
    Net,
    
	BoardStreet,
    
	BoardPool,
    
	HolePool,

    BallStreet

}
