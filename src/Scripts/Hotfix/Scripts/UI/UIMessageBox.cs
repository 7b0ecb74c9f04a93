namespace UI
{
    // 弹窗类型
    public enum MEG_TYPE
    {
        COMMON = 0,
        RETRY = 1,
        COMFIRE = 2,
    }
}
