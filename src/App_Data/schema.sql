CREATE TABLE Grad (id INTEGER PRIMARY KEY, gradName nvarchar(50));
CREATE TABLE StudentsInfo (stuNo INTEGER PRIMARY KEY, name nvarchar(50), age int NOT NULL, loginName nvarchar(50), loginPwd nvarchar(50),
  createDate datetime, isChecked bit, favors nvarchar(50), GradId int REFERENCES Grad(id));
CREATE TABLE UploadFiles (id INTEGER PRIMARY KEY, fileName nvarchar(260), fullUrl nvarchar(520));
INSERT INTO Grad (gradName) VALUES ('一年级'), ('二年级'), ('三年级');
