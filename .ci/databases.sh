#!/usr/bin/env bash
# Test databases for the data tests (tests/MivanixEslControl.Tests/DatabaseHelper*Tests.cs):
# installs MariaDB and PostgreSQL from Debian's packages, starts both on 127.0.0.1 and makes the
# database "esltest" (user "esltest", password "esltest") in each, with a product table and a link
# table. Safe to run again: the tables are made anew.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive

if ! command -v mariadbd >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update
    apt-get install -y mariadb-server postgresql
fi

# MariaDB (Debian's config listens on 127.0.0.1 only)
if ! mariadb-admin ping --silent 2>/dev/null; then
    service mariadb start
fi
mariadb -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS esltest;
CREATE USER IF NOT EXISTS 'esltest'@'localhost' IDENTIFIED BY 'esltest';
CREATE USER IF NOT EXISTS 'esltest'@'127.0.0.1' IDENTIFIED BY 'esltest';
GRANT ALL ON esltest.* TO 'esltest'@'localhost';
GRANT ALL ON esltest.* TO 'esltest'@'127.0.0.1';
USE esltest;
DROP TABLE IF EXISTS Products;
DROP TABLE IF EXISTS Links;
CREATE TABLE Products (ID VARCHAR(32) PRIMARY KEY, BARCODE VARCHAR(32), DESCRIPTION VARCHAR(100), GRP VARCHAR(32), FROMPRICE VARCHAR(16), SELLPRICE VARCHAR(16));
INSERT INTO Products VALUES ('1001','8712345678906','Apple juice 1L','Drinks','2.49','1.99'),
 ('1002','8712345678913','Orange juice 1L','Drinks','2.79','2.29'),
 ('1003','8712345678920','Whole milk 1L','Dairy','1.19','0.99');
CREATE TABLE Links (ID VARCHAR(32), VARIANT VARCHAR(4), MAC VARCHAR(24) PRIMARY KEY);
INSERT INTO Links VALUES ('1001','V','B1600001'),('1003','I','B0900002');
SQL

# PostgreSQL (Debian's cluster listens on localhost only)
PGVER=$(ls /etc/postgresql | sort -n | tail -1)
pg_ctlcluster "$PGVER" main start >/dev/null 2>&1 || true
for i in $(seq 30); do su postgres -c "pg_isready -q -h 127.0.0.1" && break; sleep 1; done
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE esltest LOGIN PASSWORD ''esltest''' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'esltest')\gexec
SELECT 'CREATE DATABASE esltest OWNER esltest' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'esltest')\gexec
SQL
PGPASSWORD=esltest psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U esltest esltest <<'SQL'
SET client_min_messages = warning;
DROP TABLE IF EXISTS products;
DROP TABLE IF EXISTS links;
CREATE TABLE products (id VARCHAR(32) PRIMARY KEY, barcode VARCHAR(32), description VARCHAR(100), grp VARCHAR(32), fromprice VARCHAR(16), sellprice VARCHAR(16));
INSERT INTO products VALUES ('1001','8712345678906','Apple juice 1L','Drinks','2.49','1.99'),
 ('1002','8712345678913','Orange juice 1L','Drinks','2.79','2.29'),
 ('1003','8712345678920','Whole milk 1L','Dairy','1.19','0.99');
CREATE TABLE links (id VARCHAR(32), variant VARCHAR(4), mac VARCHAR(24) PRIMARY KEY);
INSERT INTO links VALUES ('1001','V','B1600001'),('1003','I','B0900002');
SQL
echo "databases ready: MariaDB and PostgreSQL on 127.0.0.1, database/user/password esltest"
