public static class InputUtility
{
    public static bool gamepadMode;
    public static bool disableInput;
}
