/*
 * Turn start and end return IEnumerator, so callers can run them as Unity coroutines.
 */
using System.Collections;

public interface ITurnChangeHandler : IComponentInterface
{
    IEnumerator OnTurnStart();
    IEnumerator OnTurnEnd();
}
