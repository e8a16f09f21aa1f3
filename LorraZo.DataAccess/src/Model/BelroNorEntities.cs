/*
 * Defines the Entity Framework context for the whole data layer, with one DbSet property per
 * table; DbContext fills these properties in when it is constructed, so they are ready to query
 * without assignment. The mapping is not built from the classes: it must come from model metadata
 * named in the connection string, which is why OnModelCreating refuses to run. Repositories take
 * one instance of this context and share it, so all their pending changes sit in one change
 * tracker until SaveChanges is called on it.
 */
namespace LorraZo.DataAccess.Model
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using LorraZo.Model;

    public class BelroNorEntities : DbContext
    {

        /// <summary>
        /// The name= form tells DbContext to read the connection string with that key from the
        /// application configuration file; if the key is missing it throws rather than falling back
        /// to a database chosen by convention.
        /// </summary>
        public BelroNorEntities() : base("name=BelroNorEntities"){}

        #region public dbset, allow repository to access
        /// <summary>
        /// DbContext assigns each of these at construction through its setter; the derived
        /// repositories reach them through GenericRepository.Context.
        /// </summary>
        public DbSet<VersionData> VersionDatas { get; set; }
        public DbSet<UserSettingMotionOption> UserSettingMotionOptions { get; set; }
        public DbSet<Injury> Injuries { get; set; }
        public DbSet<Physio> Physios { get; set; }
        public DbSet<UserSetting> UserSettings { get; set; }
        public DbSet<ReferClinic> ReferClinics { get; set; }
        public DbSet<SystemSetting> SystemSettings { get; set; }
        public DbSet<TrainingDefault> TrainingDefaults { get; set; }
        public DbSet<MachineCategory> MachineCategories { get; set; }
        public DbSet<Machine> Machines { get; set; }
        public DbSet<MachineQuantity> MachineQuantities { get; set; }
        /// <summary>
        /// The set for Exercise is named exercises in lower case; code using it must use that exact
        /// name.
        /// </summary>
        public DbSet<Exercise> exercises { get; set; }
        public DbSet<TemplateTest> TemplateTests { get; set; }
        public DbSet<ExtraTest> ExtraTests { get; set; }
        public DbSet<TemplateTestExercise> TemplateTestExercises { get; set; }
        public DbSet<TemplateTestExtratest> TemplateTestExtratests { get; set; }
        public DbSet<FavCardioSerie> FavCardioSeries { get; set; }
        public DbSet<FavMillSerie> FavMillSeries { get; set; }
        public DbSet<FavMotionSerie> FavMotionSeries { get; set; }
        public DbSet<FavMotionTrainingItem> FavMotionTrainingItems { get; set; }
        public DbSet<FavStrengthSerie> FavStrengthSeries { get; set; }
        public DbSet<FavTrainingItem> FavTrainingItems { get; set; }
        public DbSet<FavTraining> FavTrainings { get; set; }
        public DbSet<ConceptCardioSerie> ConceptCardioSeries { get; set; }
        public DbSet<ConceptMillSerie> ConceptMillSeries { get; set; }
        public DbSet<ConceptMotionSerie> ConceptMotionSeries { get; set; }
        public DbSet<ConceptMotionTrainItem> ConceptMotionTrainItems { get; set; }
        public DbSet<ConceptStrengthSerie> ConceptStrengthSeries { get; set; }
        public DbSet<ConceptTraining> ConceptTrainings { get; set; }
        public DbSet<ConceptTrainItem> ConceptTrainItems { get; set; }
        public DbSet<ConceptTestExercise> ConceptTestExercises { get; set; }
        public DbSet<ConceptTestExtra> ConceptTestExtras { get; set; }
        public DbSet<FavTestExercise> FavTestExercises { get; set; }
        public DbSet<FavTestExtraTest> FavTestExtraTests { get; set; }
        public DbSet<FavTest> FavTests { get; set; }
        public DbSet<Indication> Indications { get; set; }
        public DbSet<Patient> Patients { get; set; }
        public DbSet<OngoingTestExercise> OngoingTestExercises { get; set; }
        public DbSet<OngoingTestExtratest> OngoingTestExtratests { get; set; }
        public DbSet<OngoingTest> OngoingTests { get; set; }
        public DbSet<CardiotestResult> CardiotestResults { get; set; }
        public DbSet<ExtratestResult> ExtratestResults { get; set; }
        public DbSet<MilltestResult> MilltestResults { get; set; }
        public DbSet<MotiontestResult> MotiontestResults { get; set; }
        public DbSet<StrengthtestResult> StrengthtestResults { get; set; }
        public DbSet<TestResult> TestResults { get; set; }
        public DbSet<CardioSerie> CardioSeries { get; set; }
        public DbSet<MillSerie> MillSeries { get; set; }
        public DbSet<MotionSerie> MotionSeries { get; set; }
        public DbSet<MotionTrainingItem> MotionTrainingItems { get; set; }
        public DbSet<StrengthSerie> StrengthSeries { get; set; }
        public DbSet<TrainingItem> TrainingItems { get; set; }
        public DbSet<Training> Trainings { get; set; }
        public DbSet<ExerID_CCMachineID> ExerID_CCMachineID { get; set; }
        public DbSet<TrainingStage> TrainingStages { get; set; }
        public DbSet<CardioTest> CardioTests { get; set; }
        public DbSet<ActivityState> ActivityStates { get; set; }
        public DbSet<FileLocation> FileLocations { get; set; }
        /// <summary>
        /// From here the prefixed sets come in groups en_, nl_, zh_, de_, ru_ and fr_, each mapping
        /// its own six types: CardioTest, Exercise, ExtraTest, Machine, Quantity and TemplateTest.
        /// </summary>
        public DbSet<en_ExtraTest> en_ExtraTests { get; set; }
        public DbSet<nl_ExtraTest> nl_ExtraTests { get; set; }
        public DbSet<en_CardioTest> en_CardioTests { get; set; }
        public DbSet<en_Exercise> en_Exercises { get; set; }
        public DbSet<en_Machine> en_Machines { get; set; }
        public DbSet<en_TemplateTest> en_TemplateTests { get; set; }
        public DbSet<nl_CardioTest> nl_CardioTests { get; set; }
        public DbSet<nl_Exercise> nl_Exercises { get; set; }
        public DbSet<nl_Machine> nl_Machines { get; set; }
        public DbSet<nl_TemplateTest> nl_TemplateTests { get; set; }
        /// <summary>
        /// Like the Fav and Concept groups above, the Quickstart group keeps one set for each
        /// series kind (cardio, mill, motion, strength) plus one for its items.
        /// </summary>
        public DbSet<QuickstartCardioSerie> QuickstartCardioSeries { get; set; }
        public DbSet<QuickstartMillSerie> QuickstartMillSeries { get; set; }
        public DbSet<QuickstartMotionSerie> QuickstartMotionSeries { get; set; }
        public DbSet<QuickstartStrengthSerie> QuickstartStrengthSeries { get; set; }
        public DbSet<QuickstartTrainItem> QuickstartTrainItems { get; set; }
        public DbSet<en_Quantity> en_Quantities { get; set; }
        public DbSet<nl_Quantity> nl_Quantities { get; set; }
        public DbSet<Quantity> Quantities { get; set; }
        public DbSet<zh_CardioTest> zh_CardioTests { get; set; }
        public DbSet<zh_Exercise> zh_Exercises { get; set; }
        public DbSet<zh_ExtraTest> zh_ExtraTests { get; set; }
        public DbSet<zh_Machine> zh_Machines { get; set; }
        public DbSet<zh_Quantity> zh_Quantities { get; set; }
        public DbSet<zh_TemplateTest> zh_TemplateTests { get; set; }
        /// <summary>
        /// Protocol data comes in threes for each kind: the protocol set, a Def set and a Limit
        /// set; TrainingProtCardioRepository reads the cardio three, finding Def and Limit rows by
        /// protocol id.
        /// </summary>
        public DbSet<ProtStrength> ProtStrengths { get; set; }
        public DbSet<ProtStrengthDef> ProtStrengthDefs { get; set; }
        public DbSet<ProtStrengthLimit> ProtStrengthLimits { get; set; }
        public DbSet<ProtCardioDef> ProtCardioDefs { get; set; }
        public DbSet<ProtCardioLimit> ProtCardioLimits { get; set; }
        public DbSet<ProtCardio> ProtCardios { get; set; }
        public DbSet<de_CardioTest> de_CardioTests { get; set; }
        public DbSet<de_Exercise> de_Exercises { get; set; }
        public DbSet<de_ExtraTest> de_ExtraTests { get; set; }
        public DbSet<de_Machine> de_Machines { get; set; }
        public DbSet<de_Quantity> de_Quantities { get; set; }
        public DbSet<de_TemplateTest> de_TemplateTests { get; set; }
        public DbSet<ru_CardioTest> ru_CardioTests { get; set; }
        public DbSet<ru_Exercise> ru_Exercises { get; set; }
        public DbSet<ru_ExtraTest> ru_ExtraTests { get; set; }
        public DbSet<ru_Machine> ru_Machines { get; set; }
        public DbSet<ru_Quantity> ru_Quantities { get; set; }
        public DbSet<ru_TemplateTest> ru_TemplateTests { get; set; }
        public DbSet<fr_CardioTest> fr_CardioTests { get; set; }
        public DbSet<fr_Exercise> fr_Exercises { get; set; }
        public DbSet<fr_ExtraTest> fr_ExtraTests { get; set; }
        public DbSet<fr_Machine> fr_Machines { get; set; }
        public DbSet<fr_Quantity> fr_Quantities { get; set; }
        public DbSet<fr_TemplateTest> fr_TemplateTests { get; set; }
        #endregion

        #region Overridable
        /// <summary>
        /// Entity Framework calls this only when it must build the model from the classes by
        /// convention; throwing UnintentionalCodeFirstException stops that, so a connection string
        /// without model metadata fails on first use instead of producing a different model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
        /// <summary>
        /// Accepts either a name= key or a full connection string; either way it must point at the
        /// model metadata, or the first query reaches OnModelCreating and throws.
        /// </summary>
        public BelroNorEntities(string connString) : base(connString) { }
        #endregion
    }
}
