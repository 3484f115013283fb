public interface IInit
{
    void Init();
}
