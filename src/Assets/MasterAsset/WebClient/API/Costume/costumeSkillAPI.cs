/*
 * Wraps costumeSkill so callers pass skill type, costume id and level step in the order the URL
 * uses.
 */
namespace WebClient.API
{
    public class costumeSkillAPI : AppAPIRequest<costumeSkillRespons>
    {
        public void Request(int in_skillType, int in_costumeId, int in_upLv)
        {
            // The three ints keep their order through costumeSkillRequest into the path.
            this.Request<costumeSkill>(new costumeSkill(new costumeSkillRequest(in_skillType, in_costumeId, in_upLv), new costumeSkill.DelegateCostumeSkill(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
