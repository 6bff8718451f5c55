using System.Collections.Generic;

/// <summary>
/// Holds a list of messages together with page and pages counters.
/// </summary>
public class MessageListModel : BaseModel<MessageListModel>
{
    public int page;
    public int pages;
    public List<MessageModel> messages;
}
