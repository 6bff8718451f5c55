/*
 * Exposes a list of SkillModel objects from its implementer.
 */
using System.Collections.Generic;
public interface IHasSkillList
{
    List<SkillModel> GetSkillModels();
}
