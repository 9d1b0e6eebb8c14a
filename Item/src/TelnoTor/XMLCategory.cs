namespace TelnoTor
{
    /// <summary>
    /// Category order is taken from the enum values; LASTCAT marks the end and is not a category.
    /// </summary>
    public enum XMLCategory
    {
	    NOCATEGORY = 0,
	    ORDERINFO,					// ORDERINFO 
	    COMMPARAMETERS,				// COMMPARAMETERS 
	    APPLICATIONPARAMETERS,		// APPLICATIONPARAMETERS 
	    SAFETYPARAMETERS,			// SAFETYPARAMETERS 
	    DEVICEPARAMETERS,			// DEVICEPARAMETERS 
	    IOCONFIGURATION,			// IOCONFIGURATION 
	    CONTROLLERPARAMETERS,		// CONTROLLERPARAMETERS 
	    RAMPPARAMETERS,				// RAMPPARAMETERS 
	    POSITIONING,				// POSITIONING 
	    REFERENCE,					// REFERENCE 
	    SIGNALS,					// SIGNALS 
	    ERRORMANAGEMENT,			// ERRORMANAGEMENT 
	    MOTORIDENT,					// MOTORIDENT 
	    CANOPEN,					// CANOPEN 
	    PROFIBUS,					// PROFIBUS
	    LASTCAT						// last category array separator
    }

}
