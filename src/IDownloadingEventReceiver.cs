/// <summary>
/// Receives file progress as a float and load progress as progression out of maxNum.
/// </summary>
public interface IDownloadingEventReceiver
{
    void OnFileProgressUpdated(float progression);
    void OnLoadProgressUpdated(int progression, int maxNum);
}
