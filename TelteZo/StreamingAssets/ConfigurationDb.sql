-- The configuration database: the divisions and one table of levels per upgrade type.
-- The game builds its working copy from this script (ConfigurationDbDataServiceBase).
CREATE TABLE Divisions (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL, PractiseModePrice INTEGER NOT NULL,
    RewardOfFirst INTEGER NOT NULL, RewardOfSecond INTEGER NOT NULL, RewardOfThird INTEGER NOT NULL, RewardOfFourth INTEGER NOT NULL);
INSERT INTO Divisions VALUES
    (1, 'Euclidea', 0, 50, 20, 10, 5),
    (2, 'Pythagora', 5, 100, 40, 20, 10),
    (3, 'Archimedia', 10, 200, 80, 40, 20),
    (4, 'Keplera', 20, 400, 160, 80, 40),
    (5, 'Newtonia', 40, 800, 320, 160, 80);
CREATE TABLE WheelCountUpgrade (Id INTEGER PRIMARY KEY, Level INTEGER NOT NULL, Title TEXT NOT NULL, Price INTEGER NOT NULL,
    StarPrice INTEGER NOT NULL, DurationInSeconds INTEGER NOT NULL, Value REAL NOT NULL);
INSERT INTO WheelCountUpgrade VALUES
    (1, 1, 'Wheel 3', 500, 1, 60, 3),
    (2, 2, 'Wheel 4', 1500, 2, 300, 4),
    (3, 3, 'Wheel 5', 4000, 4, 900, 5),
    (4, 4, 'Wheel 6', 10000, 8, 3600, 6);
CREATE TABLE SpringCountUpgrade (Id INTEGER PRIMARY KEY, Level INTEGER NOT NULL, Title TEXT NOT NULL, Price INTEGER NOT NULL,
    StarPrice INTEGER NOT NULL, DurationInSeconds INTEGER NOT NULL, Value REAL NOT NULL);
INSERT INTO SpringCountUpgrade VALUES
    (1, 1, 'Spring 3', 400, 1, 60, 3),
    (2, 2, 'Spring 4', 1200, 2, 300, 4),
    (3, 3, 'Spring 5', 3000, 4, 900, 5),
    (4, 4, 'Spring 6', 8000, 8, 3600, 6);
CREATE TABLE WheelGripUpgrade (Id INTEGER PRIMARY KEY, Level INTEGER NOT NULL, Title TEXT NOT NULL, Price INTEGER NOT NULL,
    StarPrice INTEGER NOT NULL, DurationInSeconds INTEGER NOT NULL, Value REAL NOT NULL);
INSERT INTO WheelGripUpgrade VALUES
    (1, 1, 'Wheel grip', 300, 1, 60, 0.3),
    (2, 2, 'Wheel grip', 800, 2, 300, 0.4),
    (3, 3, 'Wheel grip', 2000, 4, 900, 0.5),
    (4, 4, 'Wheel grip', 5000, 8, 3600, 0.6),
    (5, 5, 'Wheel grip', 12000, 16, 14400, 0.7);
CREATE TABLE MotorTorqueUpgrade (Id INTEGER PRIMARY KEY, Level INTEGER NOT NULL, Title TEXT NOT NULL, Price INTEGER NOT NULL,
    StarPrice INTEGER NOT NULL, DurationInSeconds INTEGER NOT NULL, Value REAL NOT NULL);
INSERT INTO MotorTorqueUpgrade VALUES
    (1, 1, 'Motor', 600, 1, 60, 1.5),
    (2, 2, 'Motor', 1600, 2, 300, 2),
    (3, 3, 'Motor', 4000, 4, 900, 2.5),
    (4, 4, 'Motor', 9000, 8, 3600, 3),
    (5, 5, 'Motor', 20000, 16, 14400, 4);
CREATE TABLE SpringStiffnessUpgrade (Id INTEGER PRIMARY KEY, Level INTEGER NOT NULL, Title TEXT NOT NULL, Price INTEGER NOT NULL,
    StarPrice INTEGER NOT NULL, DurationInSeconds INTEGER NOT NULL, Value REAL NOT NULL);
INSERT INTO SpringStiffnessUpgrade VALUES
    (1, 1, 'Spring stiffness', 300, 1, 60, 9),
    (2, 2, 'Spring stiffness', 800, 2, 300, 11),
    (3, 3, 'Spring stiffness', 2000, 4, 900, 13),
    (4, 4, 'Spring stiffness', 5000, 8, 3600, 15),
    (5, 5, 'Spring stiffness', 12000, 16, 14400, 18);
CREATE TABLE DamageProtectionUpgrade (Id INTEGER PRIMARY KEY, Level INTEGER NOT NULL, Title TEXT NOT NULL, Price INTEGER NOT NULL,
    StarPrice INTEGER NOT NULL, DurationInSeconds INTEGER NOT NULL, Value REAL NOT NULL);
INSERT INTO DamageProtectionUpgrade VALUES
    (1, 1, 'Armor', 400, 1, 60, 0.08),
    (2, 2, 'Armor', 1000, 2, 300, 0.12),
    (3, 3, 'Armor', 2500, 4, 900, 0.16),
    (4, 4, 'Armor', 6000, 8, 3600, 0.2),
    (5, 5, 'Armor', 14000, 16, 14400, 0.25);
