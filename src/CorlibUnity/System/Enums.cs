/// <summary>
/// Shared enums: E_CROSS picks the isCrossed2 mode, E_RECORD the kind passed to addRecord on
/// consoles and loggers, E_RESULT the value returned by getResult on service contracts, and
/// E_TRANSFORM the sprite orientation.
/// </summary>
public enum E_CROSS
{
    RECTANGLE,
    CIRCLE,
    CIRCLE_CENTER
}

public enum E_CRYPT
{
    AES_256,
    AES_128,
    RC2,
    DES,
    COPY,
    XOR,
    RC6,
    RC6_10,
}

public enum E_DYNAMIC_IMAGE
{
    NORMAL,
    TO_UP,
};

public enum E_HALIGN
{
    LEFT,
    MIDDLE,
    RIGHT
}

public enum E_PLATFORM
{
    UNKNOWN,
    IOS,
    ANDROID,
    PC,
    EDITOR,
    BROWSER,
}

public enum E_PLUGINS
{
    RELEASE,
    DEBUG,
    WEB
}

public enum E_PURCHASES
{
    DEFAULT,
    PURPLEMARU,
    AMAZONE
}

public enum E_RECORD
{
    ERROR,
    WARNING,
    MESSAGE,
    INPUT,
    EXCEPTION,
    DEBUGLE,
}

public enum E_RESOURCE
{
    UNKNOWN,
    SPRITE,
    IMAGE,
    SOUND,
    FONT,
    BYTES,
    PACKED_IMAGE,
}

/// <summary>
/// NONE is the first value, so an unset E_RESULT field reads NONE.
/// </summary>
public enum E_RESULT
{
    NONE,
    SUCCESS,
    FAIL,
    CANCEL
}

public enum E_TRANSFORM
{
    NONE,
    MIRROR_ROT180,
    MIRROR,
    ROT180,
    MIRROR_ROT270,
    ROT90,
    ROT270,
    MIRROR_ROT90,
    /// <summary>
    /// COUNT equals 8, the number of transforms listed before it.
    /// </summary>
    COUNT,
}

public enum E_VALIGN
{
    TOP,
    MIDDLE,
    BOTTOM
}
