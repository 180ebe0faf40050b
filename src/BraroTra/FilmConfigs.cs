/*
 * Small data holders for the film scene: FilmDefine names the config file that InitFilmConfig
 * looks up in the film folder, FilmRole pairs a position with its current character, and
 * FilmRoleAnim caches a loaded Scenario per position and sex for reuse.
 */
namespace BraroTra
{
    /// <summary>
    /// Define const
    /// </summary>
    public static class FilmDefine
    {
        public static readonly string FilmConfigFileName = "Character_match";
    }
    
    public class FilmRole
    {
        public FilmRole(int pos, Jalnetro.Characters.Character character)
        {
            Pos = pos;
            Character = character;
        }

        public int Pos { get; set; }

        public Jalnetro.Characters.Character Character { get; set; }
    }

    public class FilmRoleAnim
    {
        public FilmRoleAnim(int pos, Jalnetro.Resources.Sex sex, Jalnetro.Resources.Scenario scenario)
        {
            Pos = pos;
            Sex = sex;
            Scenario = scenario;
        }
        
        public int Pos { get; set; }
        
        public Jalnetro.Resources.Sex Sex { get; set; }

        public Jalnetro.Resources.Scenario Scenario { get; set; }
    }
}
