/*
 * Builds one Entity Framework context and hands out repositories that all share it, so changes
 * made through any of them are committed together by SaveUow. The connection string is kept in a
 * static field: InitDatabaseSettings sets it once from DBSettings, and every later instance made
 * with the parameterless constructor connects with it. Each repository is created lazily on first
 * access and then reused for the life of the instance. SaveUow turns save failures into an error
 * code and logs them instead of throwing. Dispose releases the cached repositories and the
 * context.
 */
using System;
using System.Data.Entity;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

// ReSharper disable once CheckNamespace
namespace LorraZo.DataAccess.Repositories
{
	/// <summary>
	/// Meant to be short-lived: create it, read or change data through its repositories, call
	/// SaveUow, then dispose it.
	/// </summary>
	public class UnitOfWork : IDisposable
	{
		// ReSharper disable once InconsistentNaming
		private static string ConnectionString = string.Empty;
		/// <summary>
		/// The one context that every repository below receives, which is what lets a single
		/// SaveChanges cover all of them.
		/// </summary>
		private readonly BelroNorEntities _context;

		// Repositories
		private CHECK_DB checkDB;
		/// <summary>
		/// Each repository field stays null until its property is first read, and is cleared again
		/// by Dispose.
		/// </summary>
		private ITestRepository testRepository;
		private IExerciseRepository exerciseRepository;
		private IMachineRepository machineRepository;
		private IQuantityRepository quantityRepository;
		private IGenericRepository<MachineQuantity> machineQuantityRepository;
		private IExtraTestRepository extraTestRepository;
		private IPatientRepository patientRepository;
		private IIndicationRepository indicationRepository;
		private IFavTestRepository favTestRepository;
		private ITemplateTestRepository templateTestRepository;
		private IOngoingTestRepository ongoingTestRepository;
		private IFavTrainingRepository favTrainingRepository;
		private IQuickstartTrainingRepository quickstartTrainingRepository;
		private ITrainingProtStrengthRepository trainingProtStrengthRepository;
		private ITrainingProtCardioRepository trainingProtCardioRepository;
		private ITrainingRepository trainingRepository;
		private ITestResultRepository testResultRepository;
		private IGenericRepository<StrengthtestResult> strengthtestResultRepository;
		private IGenericRepository<CardiotestResult> cardiotestResultRepository;
		private IGenericRepository<MilltestResult> milltestResultRepository;
		private IGenericRepository<MotiontestResult> motiontestResultRepository;
		private IGenericRepository<ExtratestResult> extratestResultRepository;
		private IGenericRepository<TrainingStage> trainingStageRepository;
		private IGenericRepository<ActivityState> activityStateRepository;
		private IVersionDataRepository versionDataRepository;
		private ISystemSettingRepository systemSettingRepository;
		private IUserSettingRepository userSettingRepository;
		private ITrainingDefaultRepository trainingDefaultRepository;
		private IPhysioRepository physioRepository;
		private IReferClinicRepository referClinicRepository;
		private IInjuryRepository injuryRepository;
		private IFileLocationRepository fileLocationRepository;

		/// <summary>
		/// Set once the context has been disposed, so a repeated Dispose call does nothing.
		/// </summary>
		private bool disposed;


		/// <summary>
		/// Uses the static connection string as it is at construction time, so InitDatabaseSettings
		/// must already have run for this instance to reach the intended database.
		/// </summary>
		public UnitOfWork()
		{
			_context = new BelroNorEntities(ConnectionString);
		}

		/// <summary>
		/// The supplied context becomes owned by this instance and is disposed along with it.
		/// </summary>
		public UnitOfWork(BelroNorEntities context)
		{
			_context = context;
		}


		/// <summary>
		/// Null settings return early and keep whatever connection string was set before. A change
		/// affects only instances created afterwards.
		/// </summary>
		public static void InitDatabaseSettings(DBSettings dbSettings)
		{
			if (dbSettings == null)
			{
				return;
			}

			ConnectionString = GenerateEFConnString(dbSettings);
		}

		/// <summary>
		/// Exact, case-sensitive comparison with the stored string, so passing GenerateEFConnString
		/// of the same settings used in InitDatabaseSettings gives true, and any difference in any
		/// field gives false.
		/// </summary>
		public static bool VerifyEFConnString(string EFConnString)
		{
			return EFConnString == ConnectionString;
		}

		/// <summary>
		/// Pure builder with no side effects. It returns an empty string for null settings and
		/// otherwise wraps a MySQL connection string in an Entity Framework metadata string.
		/// </summary>
		public static string GenerateEFConnString(DBSettings dbSettings)
		{
			if (dbSettings == null)
			{
				return string.Empty;
			}

			// Example: Server "db1", Username "u", Password "p", Port 3306, Database "ent" gives
			// "server=db1;user id=u;password=p;persist security
			// info=True;port=3306;database=ent;Connect Timeout=100;CHARSET=utf8;". Values are
			// inserted as they are, without quoting.
			var connectionString = "server=" + dbSettings.Server + ";user id=" + dbSettings.Username + ";password=" + dbSettings.Password +
				";persist security info=True;port=" + dbSettings.Port + ";database=" + dbSettings.Database + ";Connect Timeout=100;CHARSET=utf8;";
			// Base name of the embedded model resources; the template repeats it for the .csdl,
			// .ssdl and .msl parts.
			var modelName = "Model.ENTModel";
			const string template = "metadata=res://*/{0}.csdl|res://*/{0}.ssdl|res://*/{0}.msl;provider=MySql.Data.MySqlClient;provider connection string='{1}'";

			return string.Format(template, modelName, connectionString);
		}


		/// <summary>
		/// Every accessor follows the same pattern: the null-coalescing assignment creates the
		/// object on the first read and returns the cached one after that, always built on the
		/// shared context.
		/// </summary>
		public CHECK_DB CheckDB
		{
			get { return checkDB ?? (checkDB = new CHECK_DB(_context)); }
		}

		public ITestRepository Tests
		{
			get { return testRepository ?? (testRepository = new TestRepository(_context)); }
		}

		public IExerciseRepository Exercises
		{
			get { return exerciseRepository ?? (exerciseRepository = new ExerciseRepository(_context)); }
		}

		public IMachineRepository Machines
		{
			get { return machineRepository ?? (machineRepository = new MachineRepository(_context)); }
		}

		public IQuantityRepository Quantities
		{
			get { return quantityRepository ?? (quantityRepository = new QuantityRepository(_context)); }
		}

		/// <summary>
		/// Entities without a dedicated repository type get a GenericRepository over the same
		/// context, so they take part in the same save.
		/// </summary>
		public IGenericRepository<MachineQuantity> MachineQuantities
		{
			get { return machineQuantityRepository ?? (machineQuantityRepository = new GenericRepository<MachineQuantity>(_context)); }
		}

		public IExtraTestRepository ExtraTests
		{
			get { return extraTestRepository ?? (extraTestRepository = new ExtraTestRepository(_context)); }
		}

		public IPatientRepository Patients
		{
			get { return patientRepository ?? (patientRepository = new PatientRepository(_context)); }
		}

		public IIndicationRepository Indications
		{
			get { return indicationRepository ?? (indicationRepository = new IndicationRepository(_context)); }
		}

		public IFavTestRepository FavTests
		{
			get { return favTestRepository ?? (favTestRepository = new FavTestRepository(_context)); }
		}

		public ITemplateTestRepository TemplateTests
		{
			get { return templateTestRepository ?? (templateTestRepository = new TemplateTestRepository(_context)); }
		}

		public IOngoingTestRepository OngoingTests
		{
			get { return ongoingTestRepository ?? (ongoingTestRepository = new OngoingTestRepository(_context)); }
		}

		public IFavTrainingRepository FavTrainings
		{
			get { return favTrainingRepository ?? (favTrainingRepository = new FavTrainingRepository(_context)); }
		}

		public IQuickstartTrainingRepository QuickstartTrainings
		{
			get { return quickstartTrainingRepository ?? (quickstartTrainingRepository = new QuickstartTrainingRepository(_context)); }
		}

		public ITrainingProtStrengthRepository TrainingProtStrengths
		{
			get { return trainingProtStrengthRepository ?? (trainingProtStrengthRepository = new TrainingProtStrengthRepository(_context)); }
		}

		public ITrainingProtCardioRepository TrainingProtCardios
		{
			get { return trainingProtCardioRepository ?? (trainingProtCardioRepository = new TrainingProtCardioRepository(_context)); }
		}

		public ITrainingRepository Trainings
		{
			get { return trainingRepository ?? (trainingRepository = new TrainingRepository(_context)); }
		}

		public ITestResultRepository TestResults
		{
			get { return testResultRepository ?? (testResultRepository = new TestResultRepository(_context)); }
		}

		public IGenericRepository<StrengthtestResult> StrengthtestResults
		{
			get { return strengthtestResultRepository ?? (strengthtestResultRepository = new GenericRepository<StrengthtestResult>(_context)); }
		}

		public IGenericRepository<CardiotestResult> CardiotestResults
		{
			get { return cardiotestResultRepository ?? (cardiotestResultRepository = new GenericRepository<CardiotestResult>(_context)); }
		}

		public IGenericRepository<MilltestResult> MilltestResults
		{
			get { return milltestResultRepository ?? (milltestResultRepository = new GenericRepository<MilltestResult>(_context)); }
		}

		public IGenericRepository<MotiontestResult> MotiontestResults
		{
			get { return motiontestResultRepository ?? (motiontestResultRepository = new GenericRepository<MotiontestResult>(_context)); }
		}

		public IGenericRepository<ExtratestResult> ExtratestResults
		{
			get { return extratestResultRepository ?? (extratestResultRepository = new GenericRepository<ExtratestResult>(_context)); }
		}

		public IGenericRepository<TrainingStage> TrainingStages
		{
			get { return trainingStageRepository ?? (trainingStageRepository = new GenericRepository<TrainingStage>(_context)); }
		}

		public IGenericRepository<ActivityState> ActivityStates
		{
			get { return activityStateRepository ?? (activityStateRepository = new GenericRepository<ActivityState>(_context)); }
		}

		public IVersionDataRepository VersionDatas
		{
			get { return versionDataRepository ?? (versionDataRepository = new VersionDataRepository(_context)); }
		}

		public ISystemSettingRepository SystemSettings
		{
			get { return systemSettingRepository ?? (systemSettingRepository = new SystemSettingRepository(_context)); }
		}

		public IUserSettingRepository UserSettings
		{
			get { return userSettingRepository ?? (userSettingRepository = new UserSettingRepository(_context)); }
		}

		public ITrainingDefaultRepository TrainingDefaults
		{
			get { return trainingDefaultRepository ?? (trainingDefaultRepository = new TrainingDefaultRepository(_context)); }
		}

		public IPhysioRepository Physios
		{
			get { return physioRepository ?? (physioRepository = new PhysioRepository(_context)); }
		}

		public IReferClinicRepository ReferClinics
		{
			get { return referClinicRepository ?? (referClinicRepository = new ReferClinicRepository(_context)); }
		}

		public IInjuryRepository Injuries
		{
			get { return injuryRepository ?? (injuryRepository = new InjuryRepository(_context)); }
		}

		public IFileLocationRepository FileLocations
		{
			get { return fileLocationRepository ?? (fileLocationRepository = new FileLocationRepository(_context)); }
		}


		/// <summary>
		/// EF6 disposes its own save transaction as a DbTransaction, and MySql.Data 6.9.5's
		/// MySqlTransaction rolls back only in the Dispose that hides that one, so a failed save left
		/// its pooled connection in an open transaction ("Nested transactions are not supported" on
		/// the next save). The save runs in a transaction that is rolled back here instead.
		/// </summary>
		internal static int SaveChangesOrRollBack(DbContext context)
		{
			using (DbContextTransaction transaction = context.Database.BeginTransaction())
			{
				try
				{
					int numSaved = context.SaveChanges();
					transaction.Commit();
					return numSaved;
				}
				catch
				{
					transaction.Rollback();
					throw;
				}
			}
		}

		/// <summary>
		/// Commits all pending changes of the shared context in one SaveChanges call. On success,
		/// numSaved is the count that SaveChanges reports. Every failure sets numSaved to 0 and
		/// returns EF_CONNECT_FAIL, so callers must check the return code, because no
		/// exception escapes.
		/// </summary>
		public ErrorCodeApp SaveUow(out int numSaved)
		{
			try
			{
				numSaved = SaveChangesOrRollBack(_context);
				return ErrorCodeApp.NONE;
			}
			catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
			{
				// Validation failures get a detailed log first: one block per invalid entity,
				// naming its type via ToString, its IsValid flag, and each failing property with
				// its message.
				Controller.Logger.ErrorLogFile.LogRaw("\r\nDbValidationError occurred !!!");
				foreach (var validationErrors in dbEx.EntityValidationErrors)
				{
					var entry = validationErrors.Entry;
					var entity = entry.Entity.ToString();
					Controller.Logger.ErrorLogFile.LogRaw("DbEntityValidationResult.Entry = " + entity);
					var valid = validationErrors.IsValid;
					Controller.Logger.ErrorLogFile.LogRaw("DbEntityValidationResult.IsValid = " + valid);
					foreach (var validationError in validationErrors.ValidationErrors)
					{
						Controller.Logger.ErrorLogFile.LogRaw("  Property: " + validationError.PropertyName + ", Error: " + validationError.ErrorMessage);
					}
				}
				// The exception itself is also logged after the per-property details.
				Controller.Logger.ErrorLogFile.LogException(dbEx);
				numSaved = 0;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (System.Data.Entity.Core.EntityException eex)
			{
				Controller.Logger.ErrorLogFile.LogException(eex);
				numSaved = 0;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
			catch (Exception ex)
			{
				Controller.Logger.ErrorLogFile.LogException(ex);
				numSaved = 0;
				return ErrorCodeApp.EF_CONNECT_FAIL;
			}
		}

		/// <summary>
		/// The disposing flag is not read; managed references are cleared on every first call.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// clear references
				checkDB = null;
				machineRepository = null;
				exerciseRepository = null;
				testRepository = null;
				quantityRepository = null;
				machineQuantityRepository = null;
				extraTestRepository = null;
				patientRepository = null;
				indicationRepository = null;
				favTestRepository = null;
				favTrainingRepository = null;
				templateTestRepository = null;
				quickstartTrainingRepository = null;
				trainingProtStrengthRepository = null;
				trainingProtCardioRepository = null;
				ongoingTestRepository = null;
				trainingRepository = null;
				testResultRepository = null;
				strengthtestResultRepository = null;
				cardiotestResultRepository = null;
				milltestResultRepository = null;
				motiontestResultRepository = null;
				extratestResultRepository = null;
				trainingStageRepository = null;
				activityStateRepository = null;
				versionDataRepository = null;
				systemSettingRepository = null;
				userSettingRepository = null;
				trainingDefaultRepository = null;
				physioRepository = null;
				referClinicRepository = null;
				injuryRepository = null;
				fileLocationRepository = null;

				// Guards against a null context passed to the second constructor.
				if (_context != null)
				{
					_context.Dispose();
				}
				disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// There is no finalizer in this class, so this call only keeps the standard dispose
			// pattern.
			GC.SuppressFinalize(this);
		}
	}
}
